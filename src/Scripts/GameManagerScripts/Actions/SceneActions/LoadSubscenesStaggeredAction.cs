/*
 * Passes the listed sub-scenes and the stagger time to the scene manager's staggered loader. Once
 * it reports all of them loaded, it runs each non-null follow-up action in order.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class LoadSubscenesStaggeredAction : BaseAction
    {
        [SerializeField]
        private string[] _subscenesToLoad;
        [SerializeField]
        private float _staggerTime;

        [SerializeField]
        private BaseAction[] _onAllScenesLoadedActions;

        public override void DoAction()
        {
            GameManager.SCENE.LoadSubScenesStaggered(_subscenesToLoad, _staggerTime, OnAllScenesLoaded);
        }

        private void OnAllScenesLoaded()
        {
            foreach (var action in _onAllScenesLoadedActions)
            {
                if (action != null)
                {
                    action.DoAction();
                }
            }
        }
    }
}
