/*
 * Runs one action picked at random from a list, with no repeats until each has run once. With
 * looping on, the pool then refills; otherwise later calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class RandomAction : BaseAction
    {
        [SerializeField]
        private BaseAction[] _actions;

        [SerializeField] private bool _looping = true;
        
        private List<BaseAction> _unusedActions;
        
        public override void DoAction()
        {
            if (_unusedActions == null)
            {
                // The pool is built from the serialized array on the first call.
                _unusedActions = new List<BaseAction>(_actions);
            } else if (_unusedActions.Count <= 0 && _looping)
            {
                _unusedActions = new List<BaseAction>(_actions);
            }

            if (_unusedActions.Count > 0)
            {
                var ranIndex = Random.Range(0, _unusedActions.Count);
                
                BaseAction action = _unusedActions[ranIndex];
                // Removing the picked action is what prevents repeats within a cycle.
                _unusedActions.RemoveAt(ranIndex);

                action.DoAction();
            }
        }
    }
}
