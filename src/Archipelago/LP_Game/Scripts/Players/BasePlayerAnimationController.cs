/*
 * Base for player animation controllers: while enabled, the abstract StateProcessed receives each
 * state that the assigned PlayerArt processes.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public abstract class BasePlayerAnimationController : MonoBehaviour
    {
        [SerializeField]
        private PlayerArt _artController;

        [SerializeField]
        protected Animator _animator;

        public abstract void StateProcessed(PlayerStateObj obj);

        protected virtual void OnEnable()
        {
            if (_artController != null)
            {
                // Subscribing through PlayerArt's setter also replays its most recent state at
                // once, so the animator catches up on enable.
                _artController.OnStateProcessed += StateProcessed;
            }
        }

        protected virtual void OnDisable()
        {
            if (_artController != null)
            {
                _artController.OnStateProcessed -= StateProcessed;
            }
        }
    }
}
