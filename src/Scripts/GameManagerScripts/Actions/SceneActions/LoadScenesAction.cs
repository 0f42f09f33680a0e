/*
 * Loads a main scene with optional sub-scenes through the scene manager. When the load reports it
 * is done, it runs each non-null follow-up action in order.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class LoadScenesAction : BaseAction
    {
        [SerializeField] private string _mainSceneName;

        [Header("Optional")]
        [SerializeField] private string[] _subSceneNames;

        [SerializeField]
        private BaseAction[] _onAllScenesLoaded;

        private void LoadScenes()
        {
            // OnAllScenesLoaded is passed as the callback, so the follow-ups wait for the load.
            GameManager.SCENE.LoadScenes(_mainSceneName, _subSceneNames, OnAllScenesLoaded);
        }

        private void OnAllScenesLoaded()
        {
            foreach (var action in _onAllScenesLoaded)
            {
                if (action != null)
                {
                    action.DoAction();
                }
            }
        }

        public override void DoAction()
        {
            LoadScenes();
        }
    }
}
