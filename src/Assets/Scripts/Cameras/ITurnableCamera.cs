/*
 * Contract for a camera that can be locked or unlocked per string key, with settable rotation
 * offset, speed and callback.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public interface ITurnableCamera
    {
        void LockTurnableCamera(string key);
        void UnlockTurnableCamera(string key);
        void SetCameraRotationOffset(float degrees, Vector3 axis);
        void SetCameraRotationSpeed(float speed);
        Action OnCameraPositionAndRotationSet { get; set; }
    }
}
