/*
 * Starts a new game. It fades out music and ambient audio, pauses under the view pause lock, and
 * runs a transition. The transition's completion callback unpauses the game and loads the two
 * start sub-scenes.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.MVC;

namespace Norvonor.LPEngine.Actions
{
    public class StartGameAction : BaseAction
    {
        [SerializeField] private float _audioFadeDuration = 1f;
        [SerializeField] private BaseTransitionArgs _args;

        /// <summary>
        /// These are passed in this order to the scene manager's sub-scene loader, with the clear
        /// flag set to true.
        /// </summary>
        private  string[] _startScenes = new[] { "Entrance_BASE_LEVEL", "Entrance_CheckIn" };

        public override void DoAction()
        {
            GameManager.MUSIC.ClearAllMusic(_audioFadeDuration);
            AmbientAudioManager.Instance.ClearAllAmbientAudio(_audioFadeDuration);
            GameManager.GAME.SetPause(true, gameObject, BaseViewContext.PAUSE_LOCK);
            GameManager.TransitionManager.RunTransition(_args, true, null, null, ()=>
            {
                GameManager.SetComingFromChapterSelect();
                GameManager.GAME.SetPause(false, gameObject, BaseViewContext.PAUSE_LOCK);
                GameManager.SCENE.LoadSubScenes(_startScenes, null, true);
            });
        }
    }
}
