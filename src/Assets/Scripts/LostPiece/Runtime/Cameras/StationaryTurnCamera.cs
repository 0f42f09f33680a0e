/*
 * Turns a fixed camera from movement input using two transforms. Horizontal input yaws _yAxis and
 * vertical input pitches _xAxis. Each is scaled by its speed and the frame time, then clamped to a
 * symmetric limit.
 */
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using UnityEngine.Assertions;

namespace Norvonor.LPEngine.Cameras
{
    public class StationaryTurnCamera : BaseCameraController
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private Transform _xAxis;
        [SerializeField] private Transform _yAxis;

        [SerializeField] private float _xRotationSpeed;
        [SerializeField] private float _yRotationSpeed;
        
        [SerializeField] private float _maxYRotation;
        [SerializeField] private float _maxXRotation;

        private void LateUpdate()
        {
            float horz = GameManager.INPUT.GetHorizontal();
            float vert = GameManager.INPUT.GetVertical();

            // Example: a speed of 90 with full horizontal input over a 0.02 s frame adds 1.8
            // degrees of yaw.
            horz *= Time.deltaTime * _yRotationSpeed;
            vert *= Time.deltaTime * _xRotationSpeed;
            
            var localRotY = _yAxis.localRotation;
            var localRotX = _xAxis.localRotation;
            
            localRotY *= Quaternion.Euler(0f, horz, 0f);
            // Pitch is negated because in Unity a negative X rotation tilts the view up.
            localRotX *= Quaternion.Euler(-vert, 0f, 0f);

            // Clamping applies to the combined local rotation, so each axis stays within plus or
            // minus its max.
            localRotY = QuaternionUtility.ClampAroundAxisY(localRotY, -_maxYRotation, _maxYRotation);
            localRotX = QuaternionUtility.ClampAroundAxisX(localRotX, -_maxXRotation, _maxXRotation);
            
            _yAxis.localRotation = localRotY;
            _xAxis.localRotation = localRotX;
        }

        public override Camera Camera => _camera;

        public override void SetActiveState(bool isActive)
        {
            gameObject.SetActive(isActive);
        }
    }
}
