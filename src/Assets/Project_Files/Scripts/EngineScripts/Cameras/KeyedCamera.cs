/*
 * Names a camera with a string key and keeps it registered with CameraManager while enabled.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public class KeyedCamera : MonoBehaviour, IKeyed
    {
        [Header("Key: MAIN is reserved for the player camera!")]
        [SerializeField] private string _key;
        
        [Header("Camera Should Be A Child Of This Object!")]
        [SerializeField] private Camera _camera;

        public string Key => _key;
        public Camera Camera => _camera;
        
        /// <summary>
        /// Cameras enabled before the manager exists are skipped here and picked up by the
        /// manager's own scene search in Init.
        /// </summary>
        private void OnEnable()
        {
            if (CameraManager.Instance != null)
            {
                CameraManager.Instance.RegisterCamera(this);
            }
        }

        private void OnDisable()
        {
            if (CameraManager.Instance != null)
            {
                CameraManager.Instance.DeregisterCamera(this);
            }
        }
    }
}
