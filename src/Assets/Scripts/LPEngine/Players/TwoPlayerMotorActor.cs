/*
 * A follower body driven by a CharacterController. It can be snapped onto a target transform,
 * eased toward a rotation, or stepped toward its cached target each frame at a speed scaled by an
 * external slowdown modifier.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class TwoPlayerMotorActor : MonoBehaviour, ISlowdownable
    {
        [SerializeField] private CharacterController   _controller;
        [SerializeField] private float                  _moveSpeed;
        [SerializeField] private float                  _turnSpeed;

        private float _slowDownModifier = 1f;

        // Runtime
        private float       _currentSpring;
        private Transform   _cachedTarget;

        public Vector3 Position => _controller.transform.position;

        public void SnapToTarget( Transform target )
        {
            _cachedTarget = target;

            // The controller is disabled during the direct transform write so the
            // CharacterController does not override the new position.
            var enabled = _controller != null && _controller.enabled;

            if ( enabled )
                _controller.enabled = false;

            _controller.transform.position = target.position;
            _controller.transform.rotation = target.rotation;

            if ( enabled )
                _controller.enabled = true;
        }

        public void RotateTowardTarget( Transform target )
        {
            var oldRotation      = _controller.transform.rotation;
            var targetRotation   = target.rotation;
            // Closes a fraction of deltaTime × _turnSpeed of the remaining angle each frame; Lerp
            // clamps that fraction at 1.
            _controller.transform.rotation = Quaternion.Lerp( oldRotation, targetRotation, Time.deltaTime * _turnSpeed );
        }

        public void SetTarget( Transform target )
        {
            // A null target keeps the previous one.
            if ( target != null )
            {
                _cachedTarget = target;
            }
        }

        public bool MoveTowardTarget()
        {
            // Inactive actors report success so the caller does not treat them as missing a
            // target.
            if ( !_controller.gameObject.activeInHierarchy )
                return true;

            if ( _cachedTarget == null )
            {
                return false;
            }

            var diff = _cachedTarget.position - _controller.transform.position;
            // The vertical offset is replaced by a fixed downward part before normalizing, so each
            // step always includes a drop toward the ground. For example, a horizontal offset of
            // 9.8 gives a 45-degree direction, and the horizontal share of the step grows with
            // distance.
            diff.y = -9.8f;

            var speed = _moveSpeed * _slowDownModifier;
            _controller.Move( Time.deltaTime * speed * diff.normalized );

            return true;
        }

        public void SetSlowdownModifier( float slowdownModifier )
        {
            _slowDownModifier = slowdownModifier;
        }
    }
}
