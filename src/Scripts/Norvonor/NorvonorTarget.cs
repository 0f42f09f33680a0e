/*
 * Component on a followed transform that raises OnTargetDestroyed with itself when destroyed;
 * GetNorvonorTarget reuses an existing one or adds it.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public class NorvonorTarget : MonoBehaviour {
        
        /// <summary>
        /// A public delegate field, so listeners attach with += and must detach with -= themselves.
        /// </summary>
        public Action<NorvonorTarget> OnTargetDestroyed;

        public static NorvonorTarget GetNorvonorTarget(Transform ontransform) {
            NorvonorTarget target = ontransform.gameObject.GetComponent<NorvonorTarget>();
            if(target == null) {
                target = ontransform.gameObject.AddComponent<NorvonorTarget>();
            }
            return target;
        }

        private void OnDestroy() {
            OnTargetDestroyed?.Invoke(this);
        }

    }
}
