/*
 * Pauses the game under the view pause lock and runs the configured transition. The application
 * quits only from that transition's completion callback.
 */
using UnityEngine;
using Norvonor.LPEngine.Transitions;
using Norvonor.LPEngine.MVC;


namespace Norvonor.LPEngine.Actions
{
    public class QuitGameAction : BaseAction
    {
        [SerializeField] private BaseTransitionArgs _transitionArgs;

        public override void DoAction()
        {
            GameManager.GAME.SetPause(true, gameObject, BaseViewContext.PAUSE_LOCK);
            GameManager.TransitionManager.RunTransition(_transitionArgs, true, null, null, OnTransitionComplete);
        }

        private void OnTransitionComplete()
        {
            Application.Quit();
        }
    }
}
