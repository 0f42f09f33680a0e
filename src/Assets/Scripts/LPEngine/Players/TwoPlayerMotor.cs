/*
 * Moves two follower actors, left and right, beside the main player. A rig carrying a left and a
 * right target follows the base controller's position and eases toward its rotation while the
 * player moves. Each time the base motor processes its state, both actors turn toward the player
 * and, while the player moves, walk toward their assigned targets. Target assignment can swap
 * sides so each actor takes the target on its own side, and either actor can be disconnected,
 * after which every step skips it.
 */
using UnityEngine;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Players
{
    public class TwoPlayerMotor : MonoBehaviour
    {
        [SerializeField] private PlayerMotor            _baseMotor;
        [SerializeField] private Player                 _player;
        [SerializeField] private Transform              _movementTargetRig;
        [SerializeField] private TwoPlayerMotorActor    _leftActor;
        [SerializeField] private TwoPlayerMotorActor    _rightActor;
        [SerializeField] private Transform              _leftTarget;
        [SerializeField] private Transform              _rightTarget;
        [SerializeField] private float                  _rigTurnSpeed = 1f;

        /// <summary>
        /// Seconds of continuous movement during which targets may be reassigned each frame. After
        /// that, targets stay fixed until movement stops or an actor has no target.
        /// </summary>
        private float _targetResetGracePeriod = .5f;

        // Cachers
        private CharacterController     _baseController;
        private float _targetResetTimer;

        private const float MOVEMENT_DEADZONE = 0.2f;

        /// <summary>
        /// Positions are local to the targets' parent, so the formation keeps its shape as the rig
        /// moves and turns.
        /// </summary>
        public void MoveTargets( Vector3 leftPosition, Vector3 rightPosition )
        {
            _leftTarget.localPosition = leftPosition;
            _rightTarget.localPosition = rightPosition;
        }

        /// <summary>
        /// Nulling a reference makes every later step skip that actor.
        /// </summary>
        public void DisconnectPlayer( bool leftPlayer, bool rightPlayer )
        {
            if ( leftPlayer )
            {
                _leftActor = null;
            }
            if ( rightPlayer )
            {
                _rightActor = null;
            }
        }

        private void OnEnable()
        {
            _baseController = _baseMotor.Controller;
            // Removing before adding keeps a single subscription if OnEnable runs more than once.
            _baseMotor.OnStateProcessed -= ProcessState;
            _baseMotor.OnStateProcessed += ProcessState;
            _player.OnPositionAndRotationSet -= PositionAndRotationSet;
            _player.OnPositionAndRotationSet += PositionAndRotationSet;
        }

        /// <summary>
        /// On a teleport, the rig jumps to the new pose and both actors are placed on their targets
        /// at once.
        /// </summary>
        private void PositionAndRotationSet( Vector3 position, Quaternion rotation )
        {
            _movementTargetRig.position = position;
            _movementTargetRig.rotation  = rotation;

            Transform closestLeft;
            Transform closestRight;
            GetClosestUnused( out closestLeft, out closestRight );

            //move each actor
            if ( _leftActor != null )
            {
                _leftActor.SnapToTarget( closestLeft );
            }

            if ( _rightActor != null )
            {
                _rightActor.SnapToTarget( closestRight );
            }
        }

        private void OnDisable()
        {
            _baseMotor.OnStateProcessed -= ProcessState;
            _player.OnPositionAndRotationSet -= PositionAndRotationSet;
        }

        private void ProcessState( PlayerStateObj inObj )
        {
            bool isMoving = inObj.LateralSpeed > MOVEMENT_DEADZONE;

            Transform baseTransform = _baseController.transform;
            Vector3   targetPos     = baseTransform.position;
            Quaternion targetTurns  = baseTransform.rotation;

            //move the rig center to find targets
            _movementTargetRig.position = targetPos;

            if ( isMoving )
            {
                // Example: at 50 fps and speed 1, t is 0.02, so each frame closes 2% of the
                // remaining angle; when standing still, the rig snaps instead.
                _movementTargetRig.rotation = Quaternion.Slerp( _movementTargetRig.rotation, targetTurns,
                                                              Time.deltaTime * _rigTurnSpeed );
            }
            else
            {
                _movementTargetRig.rotation = targetTurns;
            }

            //rotate each actor
            if ( _leftActor != null )
            {
                _leftActor.RotateTowardTarget( baseTransform );
            }

            if ( _rightActor != null )
            {
                _rightActor.RotateTowardTarget( baseTransform );
            }

            if ( isMoving )
            {
                // Reassignment runs only in the first _targetResetGracePeriod seconds of movement,
                // about 25 frames at 0.5 seconds and 50 fps; after that, targets are held.
                if ( _targetResetTimer < _targetResetGracePeriod )
                {
                    _targetResetTimer += Time.deltaTime;

                    Transform closestLeft;
                    Transform closestRight;
                    GetClosestUnused( out closestLeft, out closestRight );

                    if ( _leftActor != null )
                        _leftActor.SetTarget( closestLeft );
                    if ( _rightActor != null )
                        _rightActor.SetTarget( closestRight );

                }

                // MoveTowardTarget returns false when an active actor has no target, which reopens
                // reassignment on the next frame.
                if ( _leftActor != null && !_leftActor.MoveTowardTarget() )
                {
                    _targetResetTimer = 0f;
                }

                if ( _rightActor != null && !_rightActor.MoveTowardTarget() )
                {
                    _targetResetTimer = 0f;
                    return;
                }
            }
            else
            {
                // Stopping reopens reassignment for the next time the player moves.
                _targetResetTimer = 0f;
            }
        }

        /// <summary>
        /// Decides which actor takes the left target by comparing the squared horizontal distance
        /// from that target to each actor. The nearer actor gets it, a tie goes to the left actor,
        /// and the other target goes to the other actor. Example: left target at x 0, left actor at
        /// x 3 and right actor at x 1 give 9 against 1, so the sides swap.
        /// </summary>
        private void GetClosestUnused( out Transform left, out Transform right )
        {
            Vector3 leftTargetCached = _leftTarget.position;
            // A missing left actor is placed on the left target, giving distance 0. A missing
            // right actor copies the left actor's position, giving a tie. In either case no swap
            // happens.
            var     leftActorPos     = _leftActor != null ? _leftActor.Position : leftTargetCached;
            var     rightActorPos    = _rightActor != null ? _rightActor.Position : leftActorPos;

            var leftSidePreference = (leftTargetCached.XZ() - leftActorPos.XZ() ).sqrMagnitude;
            var rightSidePreference = (leftTargetCached.XZ() - rightActorPos.XZ() ).sqrMagnitude;

            var availablePick = leftSidePreference <= rightSidePreference;

            left  = availablePick ? _leftTarget : _rightTarget;
            right = availablePick ? _rightTarget : _leftTarget;
        }
    }
}
