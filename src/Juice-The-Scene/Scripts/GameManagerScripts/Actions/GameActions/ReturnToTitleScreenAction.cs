/*
 * Returns to the title flow. It pauses the game under the view pause lock and runs a transition.
 * When the transition finishes, it exits the optional view context, fades out music and ambient
 * audio, and loads the title sub-scene with the clear flag set. The pause is lifted only by the
 * context's exit callback.
 */
using UnityEngine;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Transitions;

namespace Norvonor.LPEngine.Actions
{
    public class ReturnToTitleScreenAction : BaseAction
    {
        [SerializeField]
        private BaseTransitionArgs _args;
        [SerializeField]
        private BaseViewContext _context;

        private float _transitionDuration = 0.5f;

        private static readonly string[] _titleScreenSceneName = new[] { "Highway" };

        public override void DoAction()
        {
            // Audio fades use 90% of the transition time; for example, a 1 s transition gives 0.9
            // s fades.
            _transitionDuration = _args.Duration * .9f;
            GameManager.TransitionManager.RunTransition(_args, true, null, null, OnTransitionComplete);
            GameManager.GAME.SetPause(true, gameObject, BaseViewContext.PAUSE_LOCK);
        }

        private void OnTransitionComplete()
        {
            if (_context != null)
            {
                _context.ExitContext(OnContextExited);
            }

            GameManager.SetComingFromChapterSelect();
            GameManager.MUSIC.ClearAllMusic(_transitionDuration);
            AmbientAudioManager.Instance.ClearAllAmbientAudio(_transitionDuration);
            GameManager.SCENE.LoadSubScenes(_titleScreenSceneName, null, true);
        }

        private void OnContextExited()
        {
            GameManager.GAME.SetPause(false, gameObject, BaseViewContext.PAUSE_LOCK);
        }
    }
}
