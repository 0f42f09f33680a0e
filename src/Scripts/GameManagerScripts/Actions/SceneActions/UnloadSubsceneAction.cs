/*
 * Unloads the listed sub-scenes through the scene manager. Once it reports them unloaded, it runs
 * each non-null follow-up action in order.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class UnloadSubsceneAction : BaseAction
    {
        [SerializeField]
        private string[] _subSceneNames;

        [SerializeField]
        private BaseAction[] _onScenesUnloaded;

        public override void DoAction()
        {
            GameManager.SCENE.UnloadSubscenes(_subSceneNames, OnAllScenesUnloaded);
        }

        private void OnAllScenesUnloaded()
        {
            foreach (var action in _onScenesUnloaded)
            {
                // Null slots are skipped.
                if (action != null)
                {
                    action.DoAction();
                }
            }
        }
    }
}
