/*
 * Stores a camera target pose, a move-in point, frustum corner transforms and a maximum raycast
 * distance that CameraController blends between; each SetUp variant fills these, and the
 * properties expose them read-only.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public class CameraControllerSetUp : MonoBehaviour
    {
        [SerializeField] private Transform _camTarget;
        [SerializeField] private Transform _moveInTarget;
                
        private Transform[] _origCamFrustumBounds;
        private float _maxDistance;
        
        public Transform CamTarget => _camTarget;
        public Transform MoveInTarget => _moveInTarget;
        public Transform[] OrigCamFrustumBounds => _origCamFrustumBounds;
        public float MaxDistance => _maxDistance;

        /// <summary>
        /// Builds a new target as a sibling of the camera at its current pose; the max distance is
        /// 1.2 times target-to-move-in, e.g. 5 units gives 6.
        /// </summary>
        public void SetUp(Camera cam, Transform moveInTarget)
        {
            _camTarget = new GameObject(cam.name + " TARGET").transform;
            _camTarget.SetParent(cam.transform.parent);
            _camTarget.position = cam.transform.position;
            _camTarget.rotation = cam.transform.rotation;
            _moveInTarget = moveInTarget;
            _origCamFrustumBounds = Utilities.Utility.GetFrustumCorners(cam);
            _maxDistance = Vector3.Distance(_camTarget.position, _moveInTarget.position) * 1.2f;
        }

        public void SetUp(Camera cam)
        {
            var camTransform = cam.transform;
            var pos = camTransform.position;
            var rot = camTransform.rotation;

            // The camera is moved to the serialized target pose only long enough to take frustum
            // corners there, then restored; here the distance is not scaled.
            camTransform.position = _camTarget.position;
            camTransform.rotation = _camTarget.rotation;
            
            _origCamFrustumBounds = Utilities.Utility.GetFrustumCorners(cam);

            camTransform.position = pos;
            camTransform.rotation = rot;
            
            _maxDistance = Vector3.Distance(_camTarget.position, _moveInTarget.position) ;
        }
    }
}
