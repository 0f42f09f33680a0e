/*
 * Runs the trigger actions when a collider enters, optionally only for one tag.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    public class OnTriggerEnterActionTrigger : BaseActionTrigger
    {
        [Header("Optional")]
        [SerializeField]
        private string _requiredTag = "";

        private void OnTriggerEnter(Collider other)
        {
            // Compares the tag string directly; an empty tag accepts every collider.
            if (!string.IsNullOrEmpty(_requiredTag) && _requiredTag != other.tag)
            {
                return;
            }

            OnActionTriggered();
        }
    }
}
