/*
 * A player that stays in place and turns to face one of a fixed set of targets. Left and right
 * menu navigation step through the targets with wrap-around. Each step starts a coroutine that
 * rotates toward the new target over _turnLength seconds. All input, including interaction, is
 * ignored while a turn runs or the game is paused.
 */
using System.Collections;
using Norvonor.LPEngine.Interactables;
using UnityEngine;
using Norvonor.LPEngine.Inputs;

namespace Norvonor.LPEngine.Players
{
    public class StationaryPlayer : BasePlayer
    {
        [SerializeField] private Interactor    _interactor;
        [SerializeField] private float         _turnLength;
        [SerializeField] private Transform[]   _targets;              // targets for player to cycle between

        private int  _targetIndex;

        // state var
        private bool _isTurning;

        private void Start()
        {
            // Without targets, the component disables itself so Update never runs.
            if ( _targets.Length == 0 )
            {
                Debug.LogWarning( "StationaryPlayerMotor with no targets!" );
                enabled = false;
                return;
            }

            // A duration of 0 skips the loop, so the player faces the first target at once.
            StartCoroutine( C_SwitchTarget( _targets[ 0 ], 0 ) );
        }

        private void Update()
        {
           // Blocking input during a turn keeps two turn coroutines from running together.
           if ( GameManager.PAUSE.IsPaused() || _isTurning )
                return;

            if ( GameManager.INPUT.GetInteractDown() )
            {
                _interactor.Interact();
            }

            int direction;
            var hasNavInput = GameManager.INPUT.GetMenuNav( out direction );
            if ( hasNavInput && direction == (int)BaseInputManager.NavDirections.Right )
            {
                SwitchTarget( 1 );
            }
            else if(hasNavInput && direction == (int)BaseInputManager.NavDirections.Left)
            {
                SwitchTarget( -1 );
            }
        }

        /// <summary>
        /// Example: with 3 targets, moving left from index 0 gives -1, which wraps to 2; moving
        /// right from index 2 wraps to 0.
        /// </summary>
        private void SwitchTarget( int direction )
        {
            var newIndex = _targetIndex + direction;
            if ( newIndex < 0 )
            {
                newIndex = _targets.Length - 1;
            }
            else if ( newIndex >= _targets.Length )
            {
                newIndex = 0;
            }

            var newTarget = _targets[ newIndex ];

            _targetIndex = newIndex;

            StartCoroutine( C_SwitchTarget( newTarget, _turnLength ) );
        }

        private IEnumerator C_SwitchTarget( Transform newTarget, float duration )
        {
            _isTurning = true;
            var startRot = transform.rotation;
            // Facing the target here only reads the end rotation; the loop then sets an
            // interpolated rotation before the first yield, so no frame shows the jump.
            transform.LookAt( newTarget );
            var endRot = transform.rotation;


            var timer = 0f;
            while ( timer < duration )
            {
                timer += Time.deltaTime;
                var progress = timer / duration;

                // Quaternion.Lerp clamps progress, so an overshoot past 1 on the last frame stays
                // at the target; endRot is still set exactly afterwards.
                var nextRot = Quaternion.Lerp( startRot, endRot, progress );
                transform.rotation = nextRot;

                yield return 0;
            }

            _isTurning = false;
            transform.rotation = endRot;
        }

        public override void SetPositionAndRotation( Vector3 position, Quaternion rotation )
        {
            transform.position = position;
            transform.rotation = rotation;
        }

        public override void CopyPlayerState( BasePlayer player )
        {
        }
    }
}
