/*
 * Abstract singleton base for the manager that orients registered NorvonorObjects toward a
 * followed transform; the first instance to wake becomes Instance and any later one disables
 * itself.
 */
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
	public abstract class BaseNorvonorManager : MonoBehaviour {
        public static BaseNorvonorManager Instance;

        public abstract void SetFollow(Transform follow);
        public abstract void RegisterNorvonorObject(NorvonorObject norvonorObject);
        public abstract void DeregisterNorvonorObject(NorvonorObject norvonorObject);

        void Awake() {
            if(Instance == null) {
                Instance = this;
            } else {
                enabled = false;
            }
        }
    }
}
