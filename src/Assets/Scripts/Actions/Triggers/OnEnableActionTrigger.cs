/*
 * Runs an optional action each time this component is enabled, including its first enable at load.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class OnEnableActionTrigger : MonoBehaviour
    {
        [SerializeField]
        private BaseAction _onEnableAction;

        private void OnEnable()
        {
            if (_onEnableAction != null)
            {
                _onEnableAction.DoAction();
            }
        }
    }
}
