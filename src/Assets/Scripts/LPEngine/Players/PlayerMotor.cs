/*
 * Drives the single-player character from input each frame. ProcessState runs UpdateLoop, which
 * reads double-taps for quick turns, stick input for turning and forward motion, and the interact
 * button. It then copies the resulting speed, input and quick-turn progress into the
 * PlayerStateObj and raises OnStateProcessed, so follower motors react using the same object.
 * Movement goes through the CharacterController, and a slowdown modifier set from outside scales
 * both movement speed and the reported animation speed.
 */
using System;
using System.Collections;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    [RequireComponent(typeof(CharacterController))]
    public class PlayerMotor : BasePlayerMotor, ISlowdownable
    {
        //Inspector variables
        [SerializeField] private float _walkSpeed;
        [SerializeField] private float _turnSpeed;
        [SerializeField] private float _gravity;
        [SerializeField] private Interactor _interactor;
        [SerializeField] private CharacterController _controller;
        [SerializeField] private BoundaryColliderCaster _boundaryCaster;
        /// <summary>
        /// Scale applied to speed and animation when forward input falls in the slow band between
        /// the dead zone and _slowSpeedUpperBoundary.
        /// </summary>
        [SerializeField] private float _slowSpeedModifier = .5f;
        [SerializeField] private float _slowSpeedUpperBoundary = .65f;
        [SerializeField] private float _sprintingModifier = 1.3f;
        [SerializeField] private float _quickTurnSpeed = 1f;
        [SerializeField] private float _walkingTurnSpeedMod = 1f;
        [SerializeField] private float _sprintingTurnSpeedMod = 1f;

        /// <summary>
        /// Forward input at or below this magnitude counts as none.
        /// </summary>
        private const float _movementDeadZone = 0.1f;
        /// <summary>
        /// Turning input at or below this magnitude is ignored.
        /// </summary>
        private const float _turningDeadZone = 0.2f;

        private Action< PlayerStateObj > _onStateProcessed;
        /// <summary>
        /// Listeners such as follower motors subscribe with += through this property; it is invoked
        /// at the end of each ProcessState.
        /// </summary>
        public Action< PlayerStateObj > OnStateProcessed
        {
            get { return _onStateProcessed; }
            set { _onStateProcessed = value; }
        }

        public override CharacterController Controller
        {
            get { return _controller; }
        }

        public bool IsInQuickTurn
        {
            get { return _quickTurnFlag; }
        }

        private BaseInputManager _input;

        private Coroutine _quickTurnCoroutine;
        private bool _isSprinting;

        // ISlowdownable
        private float _slowDownMod = 1f;

        // Cachers
        private Transform _myTransform;
        private Vector3 _storedVelocity;

        /// <summary>
        /// Recomputed by each MovePlayer call; the reported value is this times _slowDownMod.
        /// </summary>
        private float _animationSpeedMod = 1f;

        #region State Processing

        private void Awake()
        {
            _myTransform = transform;
            // Outside a running game, a KeyboardInputManager is added to this GameObject so the
            // motor can still read input.
            _input = GameManager.GAME != null ? GameManager.INPUT : gameObject.AddComponent< KeyboardInputManager >();
        }

        public override PlayerStateObj ProcessState( PlayerStateObj inState )
        {
            UpdateLoop();
            // Example: a slow-band walk (0.5) inside a slowdown of 0.5 reports 0.25.
            inState.AnimationSpeedMod = _animationSpeedMod * _slowDownMod;
            inState.IsSprinting       = _isSprinting;
            // Horizontal speed of the controller, ignoring the gravity part of its velocity;
            // follower motors compare this value to their dead zones.
            inState.LateralSpeed      = _controller.velocity.XZ().magnitude;
            inState.InputDirection    = _rawInput;
            inState.QuickTurnFlag     = _quickTurnFlag;
            inState.QuickTurnT        = _quickTurnT;
            inState.QuickTurnDirection = _quickTurnDirection;

            // Subscribers receive, and can modify, the same object that is returned.
            _onStateProcessed?.Invoke( inState );

            return inState;
        }

        public override void LoadPlayerStateObj( PlayerStateObj state )
        {
            _isSprinting = state.IsSprinting;
        }

        private Vector2 _rawInput;
        private bool  _quickTurnFlag;
        private float _quickTurnT;
        private int   _quickTurnDirection;

        /// <summary>
        /// While the game is paused, this returns before reading any input, so the state keeps the
        /// last input values and no movement or interaction happens.
        /// </summary>
        protected virtual void UpdateLoop()
        {
            //If game is paused, don't do anything
            if ( GameManager.PAUSE.IsPaused() )
            {
                return;
            }

            int doubleTap;
            if ( _input.GetDirectionalDoubleTap( out doubleTap ) )
            {
                if ( doubleTap == (int)BaseInputManager.NavDirections.Right || doubleTap == (int)BaseInputManager.NavDirections.Left )
                {
                    // Only one quick turn runs at a time; double-taps made during a turn are
                    // dropped.
                    if ( _quickTurnCoroutine == null )
                    {
                        var direction = doubleTap == (int)BaseInputManager.NavDirections.Right ? 1 : -1;
                        _quickTurnCoroutine = StartCoroutine( C_Quickturn( direction, 60f ) );
                    }
                }
                else if ( doubleTap == (int)BaseInputManager.NavDirections.Up || doubleTap == (int)BaseInputManager.NavDirections.Down )
                {
                    // Only a Down double-tap starts the 180-degree turn, at double speed and in a
                    // random direction; an Up double-tap does nothing here.
                    if ( doubleTap != (int)BaseInputManager.NavDirections.Up && _quickTurnCoroutine == null )
                    {
                        var direction = UnityEngine.Random.Range( 0, 2 ) == 0 ? -1 : 1;
                        _quickTurnCoroutine = StartCoroutine( C_Quickturn( direction, 180f, 2f ) );
                    }
                }
            }

            var x = _input.GetHorizontal();
            if ( _input.InvertXAxis )
                x *= -1;
            var y = _input.GetVertical();

            // Within this class, sprinting is set only from a loaded state. It ends once forward
            // input stops (y at or below zero) and is not restored by pushing forward again.
            if ( _isSprinting && y <= 0f )
                _isSprinting = false;

            Vector2 moveInputs = new Vector2( x, y );
            _rawInput = moveInputs;

            MovePlayer( moveInputs, _isSprinting );

            if ( _input.GetInteractDown() )
            {
                _interactor.Interact();
            }
        }

        #endregion

        /// <summary>
        /// Builds one frame's displacement and moves the controller. Forward speed comes from the
        /// snapped input, scaled by the slow band, sprint and slowdown; sideways input gives a yaw
        /// turn; a gravity drop is added. Example with walk speed 4 and the defaults: y 0.5 gives
        /// fwd 1 in the slow band, so speed 2 and animation 0.5; y 0.9 while sprinting gives 4 ×
        /// 1.3 = 5.2.
        /// </summary>
        protected void MovePlayer( Vector2 movement, bool isSprinting, bool isUnbounded = false )
        {
            _animationSpeedMod = 1;

            // Unless unbounded, forward input snaps to -1, 0 or 1 using the dead zone, so stick
            // depth matters only through the slow band and sprint checks.
            var fwdMovement = isUnbounded ? movement.y : movement.y > _movementDeadZone ? 1 : movement.y < -_movementDeadZone ? -1 : 0;
            var sideways = movement.x.Abs() > _turningDeadZone ? movement.x : 0;
            // The slow band and sprint tests use the raw forward magnitude rather than the snapped
            // value, so pulling back counts as well.
            var movementMagnitude = movement.y.Abs();

            //Move with speed
            float moveModifier = _walkSpeed * fwdMovement;

            // Stays at 1 when standing still, so turning in place uses the plain _turnSpeed.
            float turnModifier = 1;

            if ( movementMagnitude > _movementDeadZone )
            {
                if ( movementMagnitude < _slowSpeedUpperBoundary )
                {
                    moveModifier        *= _slowSpeedModifier;
                    _animationSpeedMod = _slowSpeedModifier;
                }

                turnModifier = _walkingTurnSpeedMod;
            }

            if ( isSprinting && movementMagnitude > _slowSpeedUpperBoundary )
            {
                moveModifier *= _sprintingModifier;
                turnModifier = _sprintingTurnSpeedMod;
            }

            var turnRate = _turnSpeed * turnModifier * OptionsManager.Instance.TurnSensitivity;

            // Turns at turnRate degrees per second scaled by sideways input; for example, a rate
            // of 90 with full input turns 90 degrees in one second.
            _myTransform.Rotate( _myTransform.up, Time.deltaTime * turnRate * sideways );

            moveModifier *= _slowDownMod;
            Vector3 moveVelocity = moveModifier * Time.deltaTime * _myTransform.forward;

            // Gravity is a fixed downward step each frame, not an accumulating fall speed.
            moveVelocity.y -= _gravity * Time.deltaTime;

            // Only forward motion is checked against the boundary caster. Its ratio scales the
            // whole step, gravity included, and replaces the animation speed.
            if ( fwdMovement > 0 && _boundaryCaster != null )
            {
                var boundaryCastRatio = _boundaryCaster.DoCast();

                moveVelocity       *= boundaryCastRatio;
                _animationSpeedMod =  boundaryCastRatio;
            }

            _controller.Move( moveVelocity );
        }

        /// <summary>
        /// Turns the character by quickTurnAmount degrees over several frames, at _quickTurnSpeed ×
        /// speedModifier degrees per second. _quickTurnT reports progress from 0 to just past 1,
        /// because the loop runs until the turned amount exceeds the target and overshoots by part
        /// of the final frame. Example: speed 360 with modifier 2 finishes 180 degrees in about a
        /// quarter second.
        /// </summary>
        private IEnumerator C_Quickturn( int direction, float quickTurnAmount, float speedModifier = 1 )
        {
            float amountTurned = 0;

            _quickTurnFlag      = true;
            _quickTurnDirection = direction;

            while ( amountTurned <= quickTurnAmount )
            {
                var delta = Time.deltaTime * _quickTurnSpeed * speedModifier;
                amountTurned += delta;
                _quickTurnT  =  amountTurned / quickTurnAmount;

                _myTransform.Rotate( _myTransform.up, Time.deltaTime * _quickTurnSpeed * speedModifier * direction );
                yield return 0;
            }

            _quickTurnFlag      = false;
            // Clearing the handle lets the next double-tap start a new turn.
            _quickTurnCoroutine = null;
        }

        /// <summary>
        /// Called by SlowDownTrigger; a value of 1 means full speed.
        /// </summary>
        public void SetSlowdownModifier( float slowdownModifier )
        {
            _slowDownMod = slowdownModifier;
        }
    }
}
