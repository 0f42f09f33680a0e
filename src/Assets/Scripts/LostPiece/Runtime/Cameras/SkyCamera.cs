/*
 * Each frame, copies the rotation, but not the position, of whichever player camera the
 * CameraManager last reported as active. It subscribes in Start and unsubscribes in OnDestroy,
 * each only when a CameraManager instance exists.
 */
using Norvonor.Apartment.Cameras;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public class SkyCamera : MonoBehaviour
    {
        private Transform _followTransform;
        
        void Start()
        {
            if (CameraManager.Instance != null)
            {
                CameraManager.Instance.OnActivePlayerCameraChanged +=
                    ActivePlayerCameraChanged;
            }
        }

        private void OnDestroy()
        {
            if (CameraManager.Instance != null)
            {
                CameraManager.Instance.OnActivePlayerCameraChanged -=
                    ActivePlayerCameraChanged;
            }
        }
        
        private void ActivePlayerCameraChanged(ActiveCameraChangedArgs obj)
        {
            // Null event data or a null camera leaves the previous follow target in place.
            if (obj != null && obj.NewActiveCamera != null)
            {
                SetFollow(obj.NewActiveCamera.transform);
            }
        }
        
        private void SetFollow(Transform follow)
        {
            _followTransform = follow;
        }
        
        void Update()
        {
            // Nothing is followed until the first change event arrives.
            if (_followTransform != null)
            {
                transform.rotation = _followTransform.rotation;
            }
        }
    }
}
