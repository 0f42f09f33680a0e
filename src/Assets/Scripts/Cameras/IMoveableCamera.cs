/*
 * Contract for a camera with settable position offset and speed, plus a position-and-rotation-set
 * callback.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public interface IMoveableCamera
    {
        void SetCameraPositionOffset(Vector3 offset);
        void SetCameraPositionSpeed(float speed);
        Action OnCameraPositionAndRotationSet { get; set; }
    }
}
