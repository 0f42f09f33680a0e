/*
 * Copies the target transform's full rotation when given a Transform; given only a position, it
 * turns toward that point about the vertical axis only.
 */
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public class NorvonorMatchRotation : NorvonorObject {
        public override void UpdateOrientation(Transform lookAt) {
            transform.rotation = lookAt.rotation;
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
