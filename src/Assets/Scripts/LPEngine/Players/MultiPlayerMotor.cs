/*
 * Moves a group of follower actors alongside the main player. A rig of target transforms follows
 * the base controller's position and, while the player moves, eases toward its rotation. Each time
 * the base motor processes its state, every actor turns toward the player; if the player is
 * moving, each actor also claims the nearest target not yet claimed that frame and steps toward
 * it. When the player is teleported, the rig is re-seated and each actor is snapped onto a target.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class MultiPlayerMotor : MonoBehaviour
    {
        [SerializeField] private TwoPlayerMotorActor[] _actors;
        [SerializeField] private PlayerMotor _baseMotor;
        [SerializeField] private Player _player;
        [SerializeField] private Transform _movementTargetRig;
        [SerializeField] private Transform[] _movementTargets;
        [SerializeField] private float _rigTurnSpeed = 1f;

        // Cachers
        private CharacterController _baseController;
        /// <summary>
        /// Targets still free in the current frame; refilled from _movementTargets at the first
        /// claim of each new frame.
        /// </summary>
        private List< Transform > _unUsedTargets;

        private const float MOVEMENT_DEADZONE = 0.05f;

        /// <summary>
        /// The frame that _unUsedTargets currently reflects; -1 forces a refill on the next claim.
        /// </summary>
        private int _mostRecentTargetFrame = -1;

        private void OnEnable()
        {
            _unUsedTargets = new List< Transform >( _movementTargets );

            _baseController = _baseMotor.Controller;
            // Removing before adding keeps a single subscription if OnEnable runs more than once.
            _baseMotor.OnStateProcessed -= ProcessState;
            _baseMotor.OnStateProcessed += ProcessState;
            _player.OnPositionAndRotationSet -= PositionAndRotationSet;
            _player.OnPositionAndRotationSet += PositionAndRotationSet;
        }

        private void PositionAndRotationSet( Vector3 position, Quaternion rotation )
        {
            _movementTargetRig.position = position;
            _movementTargetRig.rotation = rotation;
            // Resetting lets the snap below hand out targets from a full list even if claims
            // already happened this frame.
            _mostRecentTargetFrame      = -1;

            foreach ( var actor in _actors )
            {
                var newTarget = GetClosestUnused( actor.Position );
                actor.SnapToTarget( newTarget );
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

            Vector3    targetPos   = _baseController.transform.position;
            Quaternion targetTurns = _baseController.transform.rotation;

            //move the rig center to find targets
            _movementTargetRig.position = targetPos;

            if ( isMoving )
            {
                // Slerp with t = deltaTime × _rigTurnSpeed closes a fraction of the remaining
                // angle. At 50 fps and speed 1 that is 2% per frame, so the formation lags behind
                // turns; when standing still, the rig snaps instead.
                _movementTargetRig.rotation = Quaternion.Slerp( _movementTargetRig.rotation, targetTurns,
                                                                Time.deltaTime * _rigTurnSpeed );
            }
            else
            {
                _movementTargetRig.rotation = targetTurns;
            }

            //move each actor
            foreach ( var actor in _actors )
            {
                actor.RotateTowardTarget( _baseController.transform );

                if ( isMoving )
                {
                    var target = GetClosestUnused( actor.Position );
                    actor.SetTarget( target );
                    actor.MoveTowardTarget();
                }
            }
        }

        /// <summary>
        /// Claims, for one actor, the unused target nearest to a point by squared distance. Actors
        /// earlier in _actors claim first, so later actors choose from what is left.
        /// </summary>
        private Transform GetClosestUnused( Vector3 to )
        {
            if ( _mostRecentTargetFrame != Time.frameCount )
            {
                _mostRecentTargetFrame = Time.frameCount;
                _unUsedTargets         = new List< Transform >( _movementTargets );
            }

            var    minSqrMagnitude = float.PositiveInfinity;
            Transform closest      = null;

            // The last remaining target is returned without being removed, so any later claims in
            // the same frame also get it. An empty target list gives null.
            if ( _unUsedTargets.Count == 1 ) return _unUsedTargets[ 0 ];

            foreach ( var targ in _unUsedTargets )
            {
                var sqrMag = ( targ.position - to ).sqrMagnitude;
                if ( sqrMag < minSqrMagnitude )
                {
                    closest         = targ;
                    minSqrMagnitude = sqrMag;
                }
            }

            _unUsedTargets.Remove( closest );
            return closest;
        }
    }
}
