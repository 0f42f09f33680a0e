/*
 * Base for triggers: OnActionTriggered runs each configured action in array order, and subclasses
 * decide when to call it.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    public abstract class BaseActionTrigger : MonoBehaviour
    {
        [Header("Trigger Actions: ")]
        [SerializeField]
        private BaseAction[] _actions;

        public virtual void OnActionTriggered()
        {
            foreach (var action in _actions)
            {
                action.DoAction();
            }
        }
    }
}
