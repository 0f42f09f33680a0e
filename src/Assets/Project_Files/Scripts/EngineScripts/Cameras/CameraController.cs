/*
 * Moves a camera rig after a followed transform each LateUpdate, adds a smoothed rotation offset
 * that other code can set and lock by key, and blends the camera between a default setup and an
 * optional override setup along an animation curve. The blend factor is refreshed before the
 * collision check and the goal step read it. Raycasts toward frustum corners pull the camera
 * inward when geometry blocks the view; otherwise it eases back to the blended goal.
 */
using Norvonor.LPEngine.Players;
using UnityEngine;
using UnityEngine.Serialization;

namespace Norvonor.LPEngine.Cameras
{
    public class CameraController : BaseCameraController, ITurnableCamera
    {
        [SerializeField] private Transform _objectToFollow;
        [SerializeField] private Transform _rigTransform;
        [SerializeField] private Camera _camera;
        
        [SerializeField] private float _turnSpeed;
        [SerializeField] private float _followSpeed;
        [SerializeField] private float _cameraMoveInSpeed;
        /// <summary>
        /// Not serialized, so easing back to the goal always uses this speed, while pulling in
        /// after a collision uses _cameraMoveInSpeed.
        /// </summary>
        private float _cameraResetSpeed = 5f;
        /// <summary>
        /// Holds a layer index, not a mask; Awake shifts it into a single-layer bitmask, e.g. layer
        /// 8 becomes 256.
        /// </summary>
        [SerializeField] private int _moveInLayerMask;

        [SerializeField] private Transform _moveInTarget;
        [SerializeField] private AnimationCurve _overrideCameraTransitionCurve;
        [SerializeField] private float _overrideCameraSwitchDuration = 1.0f;
        [SerializeField] private CameraControllerSetUp _overrideCameraSetUp;
        
        private Quaternion _currentRigRotationOffset = Quaternion.identity;
        private Quaternion _rigRotationOffset = Quaternion.identity;
        private bool _shouldOverride;
        private float _overrideCameraProgress;
        private float _rigRotationOffsetSpeed = 1f;
        private string _rigRotationLockKey = "";
        private float _overrideProgressT;

        private int _layerMask;
        private Vector3 _overrideCameraGoalPosition;
        private Vector3 _collisionCameraPosition;
        private CameraControllerSetUp _defaultCameraSetup;

        public System.Action OnCameraPositionAndRotationSet { get; set; }

        private void Awake()
        {
            // This field is not serialized, so Awake always builds the default setup here,
            // recording the camera's starting pose as its target.
            if (_defaultCameraSetup == null)
            {
                _defaultCameraSetup = gameObject.AddComponent<CameraControllerSetUp>();
                _defaultCameraSetup.SetUp(_camera, _moveInTarget);
            }

            if (_overrideCameraSetUp != null)
            {
                _overrideCameraSetUp.SetUp(_camera);
            }
            else
            {
                // With no override setup, both blend ends are the same setup, so every blend
                // returns the default values.
                _overrideCameraSetUp = _defaultCameraSetup;
            }
            
            _layerMask = 1 << _moveInLayerMask;
            
            if (_moveInTarget == null)
            {
                _moveInTarget = _objectToFollow;
            }
        }

        /// <summary>
        /// Only sets the direction; UpdateOverrideValues then moves the blend over
        /// _overrideCameraSwitchDuration seconds instead of switching at once.
        /// </summary>
        public override void SetOverrideCameraSetUp(bool shouldOverride)
        {
            _shouldOverride = shouldOverride;
        }

        public override Camera Camera => _camera;

        public override void SetActiveState(bool isActive)
        {
            gameObject.SetActive(isActive);
            _camera.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Subscribers run first so any new rotation offset they set is the one snapped to; the rig
        /// rotation then jumps to its goal with no smoothing, while its position keeps easing.
        /// </summary>
        public override void OnPositionAndRotationSet()
        {
            OnCameraPositionAndRotationSet?.Invoke();
            
            _currentRigRotationOffset = _rigRotationOffset;
            var newRotation = _objectToFollow.rotation * _currentRigRotationOffset;
            _rigTransform.rotation = newRotation;
            
        }

        /// <summary>
        /// First key wins: a lock with another key is ignored until the holder unlocks with the
        /// same key; an empty string means unlocked.
        /// </summary>
        public void LockTurnableCamera(string key)
        {
            if(string.IsNullOrEmpty(_rigRotationLockKey))
                _rigRotationLockKey = key;
        }

        public void UnlockTurnableCamera(string key)
        {
            if(_rigRotationLockKey == key)
                _rigRotationLockKey = "";
        }

        public void SetCameraRotationOffset(float degrees, Vector3 axis)
        {
            if(!string.IsNullOrEmpty(_rigRotationLockKey))return;
            
            var rot = Quaternion.AngleAxis(degrees, axis);
            _rigRotationOffset = rot;
        }

        public void SetCameraRotationSpeed(float speed)
        {
            if(string.IsNullOrEmpty(_rigRotationLockKey))
                _rigRotationOffsetSpeed = speed;
        }

        private void LateUpdate()
        {
            UpdateCameraRigPosition();
            UpdateCameraRigRotation();
            UpdateOverrideValues();
            
            var collisionDetected = CheckForCollisions();
            UpdateCameraOverridePosition();

            var moveSpeed = (collisionDetected) ? _cameraMoveInSpeed : _cameraResetSpeed;
            var moveToPosition = (collisionDetected) ? _collisionCameraPosition : _overrideCameraGoalPosition;

            // Lerp with Time.deltaTime times a speed closes a fixed share of the remaining gap per
            // frame, e.g. speed 5 at 0.02 s per frame closes 10 percent.
            _camera.transform.position = Vector3.Lerp(_camera.transform.position, moveToPosition,
                Time.deltaTime * moveSpeed);
        }

        /// <summary>
        /// Progress counts seconds toward or away from the override, clamped to [0, duration]; e.g.
        /// duration 1 after 0.25 s of overriding gives 0.25, which the curve then remaps.
        /// </summary>
        private void UpdateOverrideValues()
        {
            if (_shouldOverride)
            {
                _overrideCameraProgress += Time.deltaTime;
            }
            else
            {
                _overrideCameraProgress -= Time.deltaTime;
            }
            
            _overrideCameraProgress = Mathf.Clamp(_overrideCameraProgress, 0f, _overrideCameraSwitchDuration);

            var progressT = _overrideCameraProgress / _overrideCameraSwitchDuration;
            _overrideProgressT = _overrideCameraTransitionCurve.Evaluate(progressT);
        }

        private void UpdateCameraOverridePosition()
        {
            var moveTarget = Vector3.Lerp(_defaultCameraSetup.CamTarget.position, _overrideCameraSetUp.CamTarget.position, _overrideProgressT);
            _overrideCameraGoalPosition = moveTarget;
        }

        private void UpdateCameraRigPosition()
        {
            var curPosition = _rigTransform.position;
            var goalPosition = _objectToFollow.position;

            var newPos = Vector3.Lerp(curPosition, goalPosition, Time.deltaTime * _followSpeed);
            _rigTransform.position = newPos;
        }

        /// <summary>
        /// Two-stage smoothing: the offset eases toward its goal, then the rig eases toward the
        /// followed rotation times that offset, so the offset acts in the followed object's local
        /// frame.
        /// </summary>
        private void UpdateCameraRigRotation()
        {
            var currentRotation = _rigTransform.rotation;
            _currentRigRotationOffset = Quaternion.Lerp(_currentRigRotationOffset, _rigRotationOffset, Time.deltaTime * _rigRotationOffsetSpeed);
            var goalRotation = _objectToFollow.rotation * _currentRigRotationOffset;
            
            var finalRotation = Quaternion.Lerp(currentRotation, goalRotation, Time.deltaTime * _turnSpeed);
            _rigTransform.rotation = finalRotation;
        }

        /// <summary>
        /// Casts from the blended move-in point toward each default-setup frustum corner up to the
        /// blended max distance; the hit farthest from the blended camera target sets how far to
        /// pull in.
        /// </summary>
        private bool CheckForCollisions()
        {
            var origin = Vector3.Lerp(_defaultCameraSetup.MoveInTarget.position, _overrideCameraSetUp.MoveInTarget.position, _overrideProgressT);
            var cameraPosition = Vector3.Lerp(_defaultCameraSetup.CamTarget.position, _overrideCameraSetUp.CamTarget.position, _overrideProgressT);
            var distanceRef = Mathf.Lerp(_defaultCameraSetup.MaxDistance, _overrideCameraSetUp.MaxDistance, _overrideProgressT);
            var checkPoints = _defaultCameraSetup.OrigCamFrustumBounds;
            
            var isCollisionDetected = false;
            var checkDist = 0f;
            foreach (var checkPoint in checkPoints)
            {
                var castDirection = checkPoint.position - origin;
                if (Physics.Raycast(origin, castDirection, out var hit, distanceRef, _layerMask))
                {
                    isCollisionDetected = true;
                    var distance = Vector3.Distance(cameraPosition, hit.point);
                    if (distance > checkDist)
                        checkDist = distance;
                }
            }

            if (isCollisionDetected)
            {
                // Moves from the camera target toward the origin by 1.1 times that distance, e.g.
                // a farthest hit 2 units from the target pulls the camera 2.2 units inward.
                _collisionCameraPosition = cameraPosition + ((origin - cameraPosition).normalized * (checkDist * 1.1f));
            }
            
            return isCollisionDetected;
        }
    }
}
