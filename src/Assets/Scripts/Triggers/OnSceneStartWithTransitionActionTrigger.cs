/*
 * Runs scene-start actions once GameManager is initialized: first the configured transition, then
 * the base trigger actions, then the first-start actions.
 */
using Norvonor.LPEngine.Transitions;
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    public class OnSceneStartWithTransitionActionTrigger : BaseActionTrigger
    {
        [Header("Transition Values:")]
        [SerializeField]
        private TransitionManager.TransitionTypes _transitionType;

        [SerializeField]
        private BaseTransitionArgs _overrideArgs;

        [SerializeField]
        private BaseAction[] _onTransitionEnd;

        [SerializeField]
        private bool _skipTransition;

        [Header("OnFirstSceneStartOnly")]
        [SerializeField]
        private BaseAction[] _onFirstSceneStartActions;

        /// <summary>
        /// Static, so it is shared by every instance and survives scene loads for the life of the
        /// process.
        /// </summary>
        private static bool _firstSceneStart = false;

        private void Start()
        {
            if (!GameManager.IS_INITIALIZED)
            {
                // Removing before adding keeps a repeated Start from registering the handler
                // twice.
                GameManager.OnGameManagerInitialized -= OnActionTriggered;
                GameManager.OnGameManagerInitialized += OnActionTriggered;
                return;
            }

            OnActionTriggered();
        }

        public override void OnActionTriggered()
        {
            if (!_skipTransition)
            {
                // None clears any active transition instead of running one; _skipTransition leaves
                // the current transition untouched.
                if (_transitionType == TransitionManager.TransitionTypes.None)
                {
                    GameManager.TransitionManager.ClearActiveTransition();
                }
                else
                {
                    GameManager.TransitionManager.RunTransition(_transitionType, _overrideArgs, false, null, _onTransitionEnd, null);
                }

            }

            base.OnActionTriggered();

            // True on the first trigger since startup, and again each time GameManager reports
            // arriving from chapter select.
            if(!_firstSceneStart || GameManager.IsComingFromChapterSelect())
            {
                _firstSceneStart = true;
                foreach (var action in _onFirstSceneStartActions)
                {
                    action.DoAction();
                }
            }
        }

        private void OnDisable()
        {
            // Unsubscribing keeps a disabled component from being called when the manager
            // initializes.
            GameManager.OnGameManagerInitialized -= OnActionTriggered;
        }
    }
}
