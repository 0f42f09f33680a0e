/*
 * Runs the trigger actions when a collider leaves this trigger, if it has _requiredTag or no tag
 * is set.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    public class OnTriggerExitActionTrigger : BaseActionTrigger
    {
        [SerializeField]
        private string _requiredTag;

        private void OnTriggerExit(Collider other)
        {
            if(!string.IsNullOrEmpty(_requiredTag) && !other.CompareTag(_requiredTag))
            {
                return;
            }

            OnActionTriggered();
        }
    }
}
