/*
 * Lifts the object up and back down along a parabola in a coroutine, ignoring jump requests while
 * one is running.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Npcs
{
    public class NpcMotor : MonoBehaviour
    {
        [SerializeField]
        private float _jumpHeight = 0.5f;
        [SerializeField]
        private float _jumpDuration = 0.5f;

        private bool _isJumping;

        public void DoJump()
        {
            if (_isJumping)
            {
                return;
            }

            StartCoroutine(C_DoJump());
        }

        private IEnumerator C_DoJump()
        {
            _isJumping = true;

            var timer = 0f;
            var lastHeight = 0f;

            while (timer < _jumpDuration)
            {
                // Clamping makes the last frame land exactly on percent 1, where the height is 0
                // again.
                timer = Mathf.Min(timer + Time.deltaTime, _jumpDuration);
                var percent = timer / _jumpDuration;
                // The peak is at percent 0.5: with the default height 0.5 that gives 4 × 0.5 × 0.5
                // × 0.5 = 0.5.
                var height = 4f * _jumpHeight * percent * (1f - percent);
                // Only the change since the last frame is added, so other movement of the
                // transform during the jump is kept.
                transform.position += Vector3.up * (height - lastHeight);
                lastHeight = height;

                yield return null;
            }

            _isJumping = false;
        }
    }
}
