/*
 * Runs one of two configured action lists depending on whether every parameter resolves.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class SceneStateObject : BaseSceneStateObject
    {
        [SerializeField] private BaseAction[] OnParametersResolved;
        [SerializeField] private BaseAction[] OnParametersUnresolved;
        
        protected override void DoOnParametersResolved()
        {
            // Runs on the first evaluation and on every parameter update, even when the outcome
            // has not changed, so these actions can run repeatedly.
            foreach (var action in OnParametersResolved)
            {
                action.DoAction();
            }
        }

        protected override void DoOnParametersUnresolved()
        {
            foreach (var action in OnParametersUnresolved)
            {
                action.DoAction();
            }
        }
    }
}
