/*
 * Snaps the object's yaw toward a target into a fixed number of equal angular steps; Init, run
 * from Start, computes the step size and offset and until then orientation requests are ignored.
 */
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public class NorvonorDirectional : NorvonorObject {
        [SerializeField]
        private int _numberOfDirections;

        private float _originalRotationY;

        private bool _isInitialized;
        private float _divisionLength;
        protected override void Init() {
            _divisionLength = 360f / _numberOfDirections;
            _originalRotationY = transform.eulerAngles.y;
            // Half a step is added to the starting yaw: with 8 directions (45° steps) and a start
            // yaw of 0, the offset is 22.5°.
            _originalRotationY += (_divisionLength / 2f);
            _isInitialized = true;
        }

        public override void UpdateOrientation(Transform lookAt) {
            if(!_isInitialized) {
                return;
            }

            UpdateOrientation(lookAt.position);
        }

        public override void UpdateOrientation(Vector3 lookAt) {
            if (!_isInitialized) {
                return;
            }

            transform.LookAt(lookAt);

            float yEuler = transform.eulerAngles.y;

            // Finds the first step multiple above the current yaw: with 45° steps and yaw 100°,
            // currentDirection becomes 3, that is 135°.
            int currentDirection = _numberOfDirections;
            for (int i = 0; i <= _numberOfDirections + 1; i++) {
                if (i * _divisionLength > yEuler) {
                    currentDirection = i;
                    break;
                }
            }

            // Continuing that example with a 22.5° offset, the yaw becomes 100 - 135 + 22.5 =
            // -12.5°.
            float rotationAmount = yEuler - (currentDirection * _divisionLength) + _originalRotationY;
            transform.rotation = Quaternion.Euler(new Vector3(0f, rotationAmount, 0f));
        }
    }
}
