/*
 * Turns a slope reading from a WalkingSlopeProvider into a tilt offset on a camera controller that
 * implements ITurnableCamera. The offset is pushed every Update and again whenever the controller
 * snaps its position and rotation, so the snap uses the current slope.
 */
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Cameras
{
    public class SlopeBasedCameraTurn: MonoBehaviour
    {
        [SerializeField] private WalkingSlopeProvider _slopeProvider;
        [SerializeField] private BaseCameraController _cameraController;
        [SerializeField] private float _rotationSpeed = 0.5f;
        [SerializeField] private float _checkLength = 1f;
        [SerializeField] private float _lookUpWeight = 1f;
        [SerializeField] private float _lookDownWeight = 1f;
        [SerializeField] private float _tiltMinValue = -30f;
        [SerializeField] private float _tiltMaxValue = 30f;

        private ITurnableCamera _turnableCamera;
        
        
        private void Awake()
        {
            // Without ITurnableCamera support the component removes itself, so Update never runs
            // without a target.
            _turnableCamera = _cameraController as ITurnableCamera;
            if (_turnableCamera == null)
            {
                Debug.LogWarning("SlopeBasedCameraTurn requires a CameraController that implements ITurnableCamera");
                Destroy(this);
                return;
            }

            _turnableCamera.OnCameraPositionAndRotationSet += CameraPositionAndRotationSet;
        }

        private void OnDestroy()
        {
            if (_turnableCamera != null)
            {
                _turnableCamera.OnCameraPositionAndRotationSet -= CameraPositionAndRotationSet;
            }
        }

        private void CameraPositionAndRotationSet()
        {
            Update();
        }

        private void Update()
        {
            // Weights and clamp turn the slope into degrees about the X axis, e.g. slope -10 with
            // look-up weight 2 gives -20, while 40 with weight 1 clamps to 30.
            var baseSlope = _slopeProvider.GetSlope(_checkLength);
            if (baseSlope < 0f)
            {
                //Negative, so looking up a hill, so use look up weight
                baseSlope *= _lookUpWeight;
            }
            else
            {
                //Positive, so looking down a hill, so use look down weight
                baseSlope *= _lookDownWeight;
            }

            //Clamp that value and use it with the tilt
            baseSlope = Mathf.Clamp(baseSlope, _tiltMinValue, _tiltMaxValue);

            // CameraController ignores both calls while its rotation is locked by key.
            _turnableCamera.SetCameraRotationSpeed(_rotationSpeed);
            _turnableCamera.SetCameraRotationOffset(baseSlope, Vector3.right);
        }
    }
}
