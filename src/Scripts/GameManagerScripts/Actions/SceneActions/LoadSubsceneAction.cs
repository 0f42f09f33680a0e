/*
 * Loads the listed sub-scenes, optionally clearing those already loaded. Once the scene manager
 * reports them loaded, it runs each non-null follow-up action in order.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class LoadSubsceneAction : BaseAction
    {
        [SerializeField] 
        private string[] _subSceneNames;
        [SerializeField]
        private bool _clearLoadedSubscenes;
        [SerializeField]
        private BaseAction[] _onSubscenesLoaded;

        public override void DoAction()
        {
            GameManager.SCENE.LoadSubScenes(_subSceneNames, OnAllScenesLoaded, _clearLoadedSubscenes);
        }

        private void OnAllScenesLoaded()
        {
            // Empty slots are skipped, so a blank entry in the array is harmless.
            foreach (var action in _onSubscenesLoaded)
            {
                if (action != null)
                {
                    action.DoAction();
                }
            }
        }
    }
}
