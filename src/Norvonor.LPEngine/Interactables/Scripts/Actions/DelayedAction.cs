/*
 * Runs its listed actions after a fixed delay, once the pause-menu pause has ended. The coroutine
 * runs on the game manager instead of this component, so deactivating this object does not stop
 * it, and OnDestroy stops it instead. While a run is pending, further DoAction calls are ignored.
 * If no game manager exists, nothing is scheduled.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class DelayedAction : BaseAction
    {
        [SerializeField]
        private float _delayInSeconds;
        [SerializeField]
        private BaseAction[] _actions;

        private Coroutine _activeActionCoroutine;

        public override void DoAction()
        {
            if (_activeActionCoroutine != null) return;

            if(GameManager.GAME != null)
            {
                _activeActionCoroutine = GameManager.GAME.StartCoroutine(C_DelayedActions());
            }
        }

        // We stop our coroutine when this component is destroyed because it runs on GameManager
        private void OnDestroy()
        {
            if(_activeActionCoroutine != null && GameManager.GAME != null)
            {
                GameManager.GAME.StopCoroutine(_activeActionCoroutine);
            }
        }

        private IEnumerator C_DelayedActions()
        {
            yield return new WaitForSeconds(_delayInSeconds);

            // After the delay, checks every frame until the pause-menu lock is gone, so the
            // actions never run while that pause is active.
            while (GameManager.PAUSE.IsPaused(UI.PauseMenuController.PAUSE_MENU_PAUSE_LOCK))
            {
                yield return 0;
            }

            DoDelayedActions();

            _activeActionCoroutine = null;
        }

        private void DoDelayedActions()
        {
            foreach (var action in _actions)
            {
                action.DoAction();
            }
        }
    }
}
