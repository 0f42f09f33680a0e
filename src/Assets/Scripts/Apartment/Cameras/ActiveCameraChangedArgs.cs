/*
 * Carries the camera that just became active, handed to listeners when the active player camera
 * changes.
 */
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.Apartment.Cameras
{
    public class ActiveCameraChangedArgs
    {
        public readonly Camera NewActiveCamera;
        public ActiveCameraChangedArgs(Camera newActiveCamera)
        {
            NewActiveCamera = newActiveCamera;
        }
    }
}
