/*
 * Action that invokes a UnityEvent set up in the Inspector, letting scene callbacks act as
 * actions.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Norvonor.LPEngine.Actions
{
    public class UnityEventAction : BaseAction
    {
        [SerializeField]
        private UnityEvent _onAction;

        public override void DoAction()
        {
            _onAction?.Invoke();
        }
    }
}
