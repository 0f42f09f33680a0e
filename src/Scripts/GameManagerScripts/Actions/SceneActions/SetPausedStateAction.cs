/*
 * Sets the game's paused state from this object, passing an empty string as the lock instead of
 * the view pause lock.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetPausedStateAction : BaseAction
    {
        [SerializeField]
        private bool _pauseState;

        public override void DoAction()
        {
            GameManager.GAME.SetPause(_pauseState, gameObject, "");
        }
    }
}
