/*
 * Abstract camera controller base: subclasses expose their Camera and active-state toggle, and may
 * override the empty override-setup and position-set hooks.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public abstract class BaseCameraController: MonoBehaviour
    {
        public abstract Camera Camera { get; }

        public abstract void SetActiveState(bool isActive);

        public virtual void SetOverrideCameraSetUp(bool shouldOverride)
        {
            
        }

        public virtual void OnPositionAndRotationSet()
        {
        }
    }
}
