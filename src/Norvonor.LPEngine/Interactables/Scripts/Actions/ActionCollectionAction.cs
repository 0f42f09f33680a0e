/*
 * Calls DoAction on each listed action in array order, so one trigger can fire several actions.
 */
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class ActionCollectionAction : BaseAction
    {
        [SerializeField]
        private BaseAction[] _actions;

        public override void DoAction()
        {
            foreach (var action in _actions)
            {
                action.DoAction();
            }
        }
    }
}
