/*
 * Uses the player's ambient animation slot to start birdwatching. It pauses the game under its own
 * key, raises the animator's birdwatching flag and, after a short delay, hands control to
 * BirdwatchingController aimed at the eye-line target. BirdwatchingController calls
 * ExitBirdwatching when the mode ends. That call lowers the flag, waits, lifts the pause and
 * allows the ambient animation again.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class BirdwatchingAmbientAnimationController : WithAmbientPlayerAnimationController
    {
        
        [SerializeField] private Transform _eyeLineTarget;
        
        [SerializeField] private WithDownhillWalkPlayerAnimationController _withDownhillWalkPlayerAnimationController;

        [SerializeField] private BirdwatchingController _birdwatchingController;
        
        /// <summary>
        /// The same key and object are passed when setting and releasing the pause, so both calls
        /// refer to the same lock.
        /// </summary>
        private const string BIRDWATCHING_PAUSE_KEY = "BIRDWATCHING_PAUSE_KEY";

        private const string IS_BIRDWATCHING_ANI_PARAM_NAME = "isBirdwatching";

        private static readonly int IS_BIRDWATCHING_ANI_PARAM = Animator.StringToHash(IS_BIRDWATCHING_ANI_PARAM_NAME);
        
        private float _animationUpDelay = 0.5f;
        
        private bool _isBirdwatching;
        
        /// <summary>
        /// Cleared when birdwatching starts and set again only at the end of C_ExitBirdwatching,
        /// which blocks re-entry in between.
        /// </summary>
        private bool _canPlayAmbient = true;
        
        
        /// <summary>
        /// Overrides the base class cooldown with 2 seconds.
        /// </summary>
        protected override float InteractableCooldownTime => 2f;   
        
        
        public bool IsBirdwatching => _isBirdwatching;
        
        public override void StateProcessed(PlayerStateObj obj)
        {
            base.StateProcessed(obj);

            // State updates are also forwarded to the downhill walk controller when one is
            // assigned.
            if (_withDownhillWalkPlayerAnimationController != null)
            {
                _withDownhillWalkPlayerAnimationController.StateProcessed(obj);
            }
        }

        protected override void PlayAmbientAnimation(PlayerStateObj obj)
        {
            _canPlayAmbient = false;
            
            if (!_isBirdwatching)
            {
                GameManager.GAME.SetPause(true, gameObject, BIRDWATCHING_PAUSE_KEY);
                StartCoroutine(C_EnterBirdwatchingMode());
                _animator.SetBool(IS_BIRDWATCHING_ANI_PARAM, true);
            }

            _isBirdwatching = !_isBirdwatching;
        }
        
        protected override bool CanPlayAmbientAnimation()
        {
            return _canPlayAmbient;
        }

        
        private IEnumerator C_EnterBirdwatchingMode()
        {
            // The first delay separates the animator flag change from the switch to the
            // birdwatching view.
            yield return new WaitForSeconds(_animationUpDelay);

            _birdwatchingController.EnterBirdwatching(_eyeLineTarget.position);
            
            yield return new WaitForSeconds(_animationUpDelay);

        }

        public void ExitBirdwatching()
        {
            StartCoroutine(C_ExitBirdwatching());
        }

        private IEnumerator C_ExitBirdwatching()
        {
            _animator.SetBool(IS_BIRDWATCHING_ANI_PARAM, false);
            yield return new WaitForSeconds(_animationUpDelay);
            // The pause is released only after the lowering delay, so the game stays paused while
            // the flag change plays out.
            GameManager.GAME.SetPause(false, gameObject, BIRDWATCHING_PAUSE_KEY);
            _canPlayAmbient = true;
            _isBirdwatching = false;
        }
    }
}
