/*
 * Turns the object to face the target and then, when _flip is on, spins it 180° about its own up
 * axis so its back faces the target.
 */
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public class NorvonorBillboard : NorvonorObject {

        /// <summary>
        /// Serialized, so each billboard sets this in the Inspector.
        /// </summary>
        [SerializeField]
        private bool _flip = true;

        public override void UpdateOrientation(Transform lookAt) {
            transform.LookAt(lookAt);
            if(_flip) {
                transform.RotateAround(transform.position, transform.up, 180f);
            }
        }

        public override void UpdateOrientation(Vector3 lookAt) {
            transform.LookAt(lookAt);
            if (_flip) {
                transform.RotateAround(transform.position, transform.up, 180f);
            }
        }

    }
}
