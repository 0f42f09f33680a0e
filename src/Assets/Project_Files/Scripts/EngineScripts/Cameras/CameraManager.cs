/*
 * Keeps a keyed registry of scene cameras and switches between a main camera and at most one
 * override camera. KeyedCamera components register on enable and deregister on disable, and Init
 * picks up any already present when the singleton wakes. Activating an override disables the main
 * Camera component and activates the override's GameObject; clearing does the reverse. Listeners
 * on OnActivePlayerCameraChanged receive the newly shown camera, which may be a null main camera.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Utilities;
using Norvonor.Apartment.Cameras;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public class CameraManager : MonoBehaviour, ICameraManager
    {
        /// <summary>
        /// Set by the first instance to wake; later instances leave it and skip Init.
        /// </summary>
        public static CameraManager Instance;
        public const string MAIN_CAMERA_KEY = "MAIN";
        /// <summary>
        /// Sentinel meaning nothing is queued; QueueOverrideCamera replaces it and a matching
        /// registration resets it.
        /// </summary>
        private const string HOPEFULLY_UNUSED_CAMERA_KEY = "&u%&";

        private string _queuedActiveCamera = HOPEFULLY_UNUSED_CAMERA_KEY;
        private Camera _mainCamera;
        private Camera _activeOverrideCamera;

        private Dictionary<string, KeyedCamera> _cameraDictionary;

        private System.Action<ActiveCameraChangedArgs> _onActivePlayerCameraChanged;
        
        
        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                Init();
            }
        }

        public System.Action<ActiveCameraChangedArgs> OnActivePlayerCameraChanged
        {
            get => _onActivePlayerCameraChanged;
            set => _onActivePlayerCameraChanged = value;
        }

        private void Init()
        {
            _cameraDictionary = new Dictionary<string, KeyedCamera>();

            var keyedCameras = FindObjectsOfType<KeyedCamera>();
            foreach (var keyedCam in keyedCameras)
            {
                RegisterCamera(keyedCam);
            }
        }

        /// <summary>
        /// Defers an override until a camera with this key registers; an already registered camera
        /// is not switched by this call.
        /// </summary>
        public void QueueOverrideCamera(string cameraKey)
        {
            _queuedActiveCamera = cameraKey;
        }

        /// <summary>
        /// Registered cameras start with their GameObject inactive until chosen as override.
        /// Cameras with no Camera or with the reserved MAIN key are rejected, and a repeat key
        /// replaces the earlier entry.
        /// </summary>
        public void RegisterCamera(KeyedCamera keyedCamera)
        {
            if (keyedCamera.Camera != null)
            {
                keyedCamera.Camera.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogWarningFormat("KeyedCamera without Camera assigned on gameObject: {0} with key {1}.",
                    keyedCamera.gameObject, keyedCamera.Key);
                return;
            }

            if (keyedCamera.Key == MAIN_CAMERA_KEY)
            {
                Debug.LogErrorFormat("The Camera Key: {0} Is reserved for the main camera." +
                                     "Please Use A Different Key!", 
                    MAIN_CAMERA_KEY);
                return;
            }

            if (!_cameraDictionary.ContainsKey(keyedCamera.Key))
            {
                _cameraDictionary.Add(keyedCamera.Key, keyedCamera);
            }
            else
            {
                _cameraDictionary[keyedCamera.Key] = keyedCamera;
            }

            if (_queuedActiveCamera == keyedCamera.Key)
            {
                SetOverrideCamera(keyedCamera.Camera);
                _queuedActiveCamera = HOPEFULLY_UNUSED_CAMERA_KEY;
            }
        }
        
        public void DeregisterCamera(KeyedCamera keyedCamera)
        {
            // Removes only if the entry is this very instance, so disabling a camera that was
            // replaced under the same key leaves its replacement registered.
            if (_cameraDictionary.ContainsKey(keyedCamera.Key) && _cameraDictionary[keyedCamera.Key] == keyedCamera)
            {
                _cameraDictionary.Remove(keyedCamera.Key);
            }
        }

        public Camera GetActiveCamera()
        {
            return (_activeOverrideCamera != null) ? _activeOverrideCamera : _mainCamera;
        }

        public void SetOverrideCamera(string cameraKey)
        {
            // MAIN, null or empty all return to the main camera.
            if (cameraKey == MAIN_CAMERA_KEY || string.IsNullOrEmpty(cameraKey))
            {
                ClearOverrideCamera();
                return;
            }

            // The key is checked here too, so an unknown key leaves the main camera enabled and
            // only logs a warning.
            if (_mainCamera != null && _cameraDictionary.ContainsKey(cameraKey))
            {
                _mainCamera.enabled = false;
            }

            if (_cameraDictionary.ContainsKey(cameraKey))
            {
                var cam = _cameraDictionary[cameraKey];
                SetOverrideCamera(cam.Camera);
            }
            else
            {
                Debug.LogWarningFormat(
                    "Trying to set a camera with key: {0} that might not exist or might not be loaded, currently.",
                    cameraKey);
            }
        }

        public void ClearOverrideCamera()
        {
            if (_activeOverrideCamera != null)
            {
                _activeOverrideCamera.gameObject.SetActive(false);
                _activeOverrideCamera = null;

                if (_mainCamera != null)
                {
                    _mainCamera.enabled = true;
                }

                //Callback when active camera changed
                var args = new ActiveCameraChangedArgs(_mainCamera);
                _onActivePlayerCameraChanged?.Invoke(args);
            }
        }

        /// <summary>
        /// The event fires only when no override is active, since the override remains the shown
        /// camera; the new main camera is still stored for a later clear.
        /// </summary>
        public void SetMainCamera(Camera newMainCamera)
        {
            _mainCamera = newMainCamera;

            if (_activeOverrideCamera == null)
            {
                if (_mainCamera != null)
                {
                    _mainCamera.enabled = true;
                }

                //Callback when active camera changed
                var args = new ActiveCameraChangedArgs(_mainCamera);
                _onActivePlayerCameraChanged?.Invoke(args);
            }
        }

        /// <summary>
        /// The previous override's GameObject is deactivated, while the main camera only has its
        /// Camera component disabled, leaving the main GameObject active.
        /// </summary>
        public void SetOverrideCamera(Camera newActiveCamera)
        {
            if (_activeOverrideCamera != null)
            {
                _activeOverrideCamera.gameObject.SetActive(false);
            }

            if (_mainCamera != null)
            {
                _mainCamera.enabled = false;
            }

            _activeOverrideCamera = newActiveCamera;
            
            if (_activeOverrideCamera != null)
            {
                _activeOverrideCamera.gameObject.SetActive(true);

                //Callback when active camera changed
                var args = new ActiveCameraChangedArgs(newActiveCamera);
                _onActivePlayerCameraChanged?.Invoke(args);
            }
        }
    }
}
