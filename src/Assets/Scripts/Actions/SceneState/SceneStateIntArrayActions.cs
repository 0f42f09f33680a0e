/*
 * Action that uses an integer scene-state value as an index into an action array and runs the
 * action in that slot.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
	public class SceneStateIntArrayActions : BaseAction
    {
        [KeyedStringDropdown(typeof(IntSceneStateActionParameter), typeof(IntSceneStateObjectParameter))]
        [SerializeField]
        private string _intSceneStateKey;

        [SerializeField]
        private BaseAction[] _actionsArray;

        [SerializeField]
        private bool _oneShotActions = false;

        private List<int> _usedIndexes = new List<int>();
        public override void DoAction()
        {
            var intState = SceneStateManager.Instance.GetValue<int>(_intSceneStateKey);
            // Out-of-range values are ignored: with three actions, a state of 3 or -1 runs
            // nothing.
            if(intState >= _actionsArray.Length || intState < 0)
            {
                return;
            }

            if (_oneShotActions)
            {
                // The index is recorded before the null check, so an empty slot still counts as
                // used and never fires again while one-shot is on.
                if (_usedIndexes.Contains(intState)) { return; }
                else { _usedIndexes.Add(intState); }
            }

            var action = _actionsArray[intState];
            if(action != null)
            {
                action.DoAction();
            }
        }
    }
}
