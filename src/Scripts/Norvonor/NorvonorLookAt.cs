/*
 * Turns the object to face a target about the vertical axis only, by looking at it and then
 * zeroing pitch and roll; the Transform overload defers to the position one.
 */
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public class NorvonorLookAt : NorvonorObject {

        public override void UpdateOrientation(Transform lookAt) {
            UpdateOrientation(lookAt.position);
        }

        public override void UpdateOrientation(Vector3 lookAt) {
            transform.LookAt(lookAt);
            Vector3 euler = transform.eulerAngles;
            euler.x = 0f;
            euler.z = 0f;
            transform.rotation = Quaternion.Euler(euler);
        }

    }
}
