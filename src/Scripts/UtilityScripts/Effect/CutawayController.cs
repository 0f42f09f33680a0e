/*
 * Each frame, in edit mode as well as play mode, it publishes global shader values for a cutaway
 * around the player: an enabled flag, the radius, the player position, the vector from the player
 * to the camera, and the camera's up and right axes. A missing player or camera turns the effect
 * off globally, and so does destroying the component. The values are global, so every shader
 * reading these names sees the last controller that updated.
 */
using UnityEngine;

namespace Norvonor.FlowerGates
{
    [ExecuteInEditMode]
    public class CutawayController : MonoBehaviour
    {
        /// <summary>
        /// These statics use the const names declared below, which works because consts are
        /// compile-time values regardless of declaration order.
        /// </summary>
        private static readonly int IS_ENABLED = Shader.PropertyToID(IS_ENABLED_PNAME);
        private static readonly int RADIUS = Shader.PropertyToID(RADIUS_PNAME);
        private static readonly int ORIGIN = Shader.PropertyToID(ORIGIN_PNAME);
        private static readonly int DIRECTION_TO_CAM = Shader.PropertyToID(DIRECTION_TO_CAM_PNAME);
        private static readonly int CAM_UP = Shader.PropertyToID(CAM_UP_PNAME);
        private static readonly int CAM_RIGHT = Shader.PropertyToID(CAM_RIGHT_PNAME);
        private const string IS_ENABLED_PNAME = "_CutawayIsEnabled";
        private const string RADIUS_PNAME = "_CutawayRadius";
        private const string ORIGIN_PNAME = "_CutawayOrigin";
        private const string DIRECTION_TO_CAM_PNAME = "_CutawayDirectionToCam";
        private const string CAM_UP_PNAME = "_CutawayCameraUp";
        private const string CAM_RIGHT_PNAME = "_CutawayCameraRight";

        // Serialized Fields
        [SerializeField] private float _maxRadius;
        [SerializeField] private Transform _player;
        [SerializeField] private Transform _camera;

        private void Update()
        {
            if (_player == null || _camera == null)
            {
                Shader.SetGlobalFloat(IS_ENABLED, 0f);
                return;
            }
            // Cutaway stuff
            Vector3 playerPos = _player.position;
            // This vector is not normalized, so its length is the distance from the player to the
            // camera.
            Vector3 dirToCam = _camera.position - playerPos;
            Vector3 camUp = _camera.up;
            Vector3 camRight = _camera.right;

            // The effect is always enabled here, with the radius fixed at _maxRadius.
            UpdateValues(true, _maxRadius, playerPos, dirToCam, camUp, camRight);
        }

        private void OnDestroy()
        {
            // Global shader values outlive the component, so the flag is cleared to stop shaders
            // from cutting after it is gone.
            Shader.SetGlobalFloat(IS_ENABLED, 0f);
        }

        private void UpdateValues(
            bool isEnabled, float radius, Vector3 origin,
            Vector3 dirToCam, Vector3 camUp, Vector3 camRight
            )
        {
            Shader.SetGlobalFloat(IS_ENABLED, isEnabled ? 1f : 0f);
            Shader.SetGlobalFloat(RADIUS, radius);
            Shader.SetGlobalVector(ORIGIN, origin);
            Shader.SetGlobalVector(DIRECTION_TO_CAM, dirToCam);
            Shader.SetGlobalVector(CAM_UP, camUp);
            Shader.SetGlobalVector(CAM_RIGHT, camRight);
        }
    }
}
