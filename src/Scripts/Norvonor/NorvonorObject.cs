/*
 * Abstract base for objects the manager orients; each registers with BaseNorvonorManager.Instance
 * when enabled and when started, and deregisters when disabled.
 */
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public abstract class NorvonorObject : MonoBehaviour {

        public abstract void UpdateOrientation(Transform lookAt);
        public abstract void UpdateOrientation(Vector3 lookAt);

        private void Start() {
            if(BaseNorvonorManager.Instance != null) {
                BaseNorvonorManager.Instance.RegisterNorvonorObject(this);
            }
            // Init runs after registration here and in OnEnable, so a subclass must accept
            // UpdateOrientation calls that arrive before its setup, as NorvonorDirectional does
            // with its flag.
            Init();
        }

        protected virtual void Init(){}

        private void OnEnable() {
            if(BaseNorvonorManager.Instance != null) {
                BaseNorvonorManager.Instance.RegisterNorvonorObject(this);
            }
        }

        private void OnDisable() {
            if (BaseNorvonorManager.Instance != null) {
                BaseNorvonorManager.Instance.DeregisterNorvonorObject(this);
            }
        }

    }
}
