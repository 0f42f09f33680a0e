/*
 * Contract for reading the active camera, forcing an override camera and observing active player
 * camera changes.
 */
using System;
using UnityEngine;

namespace Norvonor.Apartment.Cameras
{
    public interface ICameraManager
    {
        Camera GetActiveCamera();
        void SetOverrideCamera(Camera newActiveCamera);
        Action<ActiveCameraChangedArgs> OnActivePlayerCameraChanged { get; }
    }
}
