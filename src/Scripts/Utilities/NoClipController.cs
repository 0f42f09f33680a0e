/*
 * Free-flying debug camera. Each frame while enabled, it moves this object from the input axes and
 * keys, yaws this transform with the mouse, and pitches the separate camera transform.
 * SetActiveState switches the component and the camera object together. Enabling or disabling the
 * component runs the optional assigned actions.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    public class NoClipController : MonoBehaviour
    {
        [SerializeField] private Transform _camera = null;

        [SerializeField] private float _moveSpeed = 10f;
        [SerializeField] private float _sprintModifier = 1.5f;

        [SerializeField] private float _cameraSpeedX = 2f;
        [SerializeField] private float _cameraSpeedY = 2f;

        [SerializeField] private float _heightSpeedModifier = .75f;

        [SerializeField] private BaseAction _onEnableAction = null;
        [SerializeField] private BaseAction _onDisableAction = null;

        private bool _isActive = false;
        public bool IsActive { get { return _isActive; } }

        public void SetActiveState(bool isActive)
        {
            _isActive = isActive;
            // Changing enabled triggers OnEnable or OnDisable, which run the assigned actions, and
            // starts or stops Update.
            enabled = isActive;
            _camera.gameObject.SetActive(isActive);
        }

        private void Update()
        {
            float vertical = GameManager.INPUT.GetVertical();
            float horizontal = GameManager.INPUT.GetHorizontal();

            float mouseX = Input.GetAxis("Mouse X");
            float mouseY = Input.GetAxis("Mouse Y");

            float heightInput = 0;
            // Up keys are checked first, so holding an up key and a down key together moves
            // upward.
            if (Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.E))
            {
                heightInput = _heightSpeedModifier;
            }
            else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.Q))
            {
                heightInput = -_heightSpeedModifier;
            }

            Vector3 movementVector = new Vector3(horizontal, 0, vertical);

            movementVector.y = heightInput;

            // With the defaults, holding Left Shift moves at 10 × 1.5 = 15 units per second
            // instead of 10.
            var speed = Input.GetKey(KeyCode.LeftShift) ? _moveSpeed * _sprintModifier : _moveSpeed;

            // Forward follows the pitched camera, so looking down while pressing forward also
            // lowers the object. Strafing and height use this object's own right and up axes.
            transform.position += Time.deltaTime * movementVector.z * speed * _camera.transform.forward;
            transform.position += Time.deltaTime * movementVector.x * speed * transform.right;
            transform.position += Time.deltaTime * movementVector.y * speed * transform.up;

            // Yaw turns the whole object around its up axis, and pitch turns only the camera
            // around its own right axis. This keeps pitch from tilting the strafe direction.
            transform.RotateAround(transform.position, transform.up, mouseX * _cameraSpeedX);
            _camera.RotateAround(_camera.transform.position, _camera.transform.right, mouseY * _cameraSpeedY);
        }

        private void OnEnable()
        {
            if (_onEnableAction != null)
            {
                _onEnableAction.DoAction();
            }
        }

        private void OnDisable()
        {
            if (_onDisableAction != null)
            {
                _onDisableAction.DoAction();
            }
        }
    }
}
