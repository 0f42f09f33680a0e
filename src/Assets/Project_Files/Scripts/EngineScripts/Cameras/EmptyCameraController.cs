using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    /// <summary>
    /// This class does nothing but store the camera in it.
    /// </summary>
    public class EmptyCameraController: BaseCameraController
    {
        [SerializeField] private Camera _camera;
        
        public override Camera Camera => _camera;
        
        /// <summary>
        /// Toggles only the camera's object, unlike CameraController, which also toggles its own.
        /// </summary>
        public override void SetActiveState(bool isActive)
        {
            _camera.gameObject.SetActive(isActive);
        }
    }
}
