/*
 * Holds a set of actions that any code can fire through the static FireCachedActions without a
 * reference to the component. The most recently enabled instance is the one that fires.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class CachedActionTrigger : MonoBehaviour
    {
        [SerializeField]
        private BaseAction[] _actions;

        private static CachedActionTrigger _cachedActionTrigger;

        public static void FireCachedActions()
        {
            if (_cachedActionTrigger != null)
            {
                _cachedActionTrigger.DoActions();
            }
        }

        private void DoActions()
        {
            foreach (var action in _actions)
            {
                action.DoAction();
            }
        }

        private void OnEnable()
        {
            _cachedActionTrigger = this;
        }

        private void OnDisable()
        {
            // Only the current holder clears the slot, so disabling an older instance leaves a
            // newer one registered.
            if (_cachedActionTrigger == this)
            {
                _cachedActionTrigger = null;
            }
        }
    }
}
