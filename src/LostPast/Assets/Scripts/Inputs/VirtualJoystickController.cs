/*
 * Draws an on-screen joystick that follows the MobileInputManager's drag. The base sits where the
 * finger first touched, and the knob sits along the drag offset, capped at 25 pixels. It is hidden
 * while the virtual joystick option is off, the game is paused, the pause menu is suppressed or no
 * drag is active.
 */
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.UI;
using UnityEngine;

namespace Norvonor.LPEngine.Inputs
{
    public class VirtualJoystickController : MonoBehaviour
    {
        [SerializeField] private GameObject _root;
        [SerializeField] private RectTransform _joystickBaseRoot;
        [SerializeField] private RectTransform _joystickTopRoot;
        [SerializeField] private Camera _canvasCamera;
        [SerializeField] private MobileInputManager _mobileInputManager;

        private bool _isEnabled = false;
        private float _rootZ;
        private float _maxJoystickDirection = 25f;

        private void OnEnable()
        {
            // The root's z is kept so that converted screen points land at the canvas depth.
            _rootZ = _root.transform.position.z;
            _root.SetActive(false);

            if (_mobileInputManager == null)
            {
                _mobileInputManager = FindObjectOfType<MobileInputManager>();

                // Without an input manager the component disables itself, so Update stops running.
                if(_mobileInputManager == null)
                {
                    enabled = false;
                }
            }
        }

        private void Update()
        {
            DoUpdate();
        }

        public void DoUpdate()
        {
            _isEnabled = OptionsManager.Instance.VirtualJoystickEnabled;

            if (!_isEnabled || GameManager.PAUSE.IsPaused() || PauseMenuController.SUPPRESS_PAUSE_MENU)
            {
                _root.SetActive(false);
                return;
            }

            if (_mobileInputManager.IsDragging)
            {
                _root.SetActive(true);

                Vector3 basePosition = _mobileInputManager.InitialTouch;
                Vector3 joystickVector = (Vector3)_mobileInputManager.DragPosition - basePosition;

                basePosition = _canvasCamera.ScreenToWorldPoint(basePosition);
                basePosition.z = _rootZ;

                joystickVector.z = 0f;

                if(joystickVector.magnitude > _maxJoystickDirection)
                {
                    // Caps the knob in screen pixels: a 40 px drag is drawn 25 px from the base in
                    // the same direction.
                    joystickVector = joystickVector.normalized * _maxJoystickDirection;
                }

                _joystickBaseRoot.transform.position = basePosition;
                // Subtracting the world point of the screen origin turns the converted offset into
                // a displacement rather than a position.
                _joystickTopRoot.transform.position = basePosition + _canvasCamera.ScreenToWorldPoint(joystickVector) - _canvasCamera.ScreenToWorldPoint(Vector3.zero);
            } else
            {
                _root.SetActive(false);
            }
        }
    }
}
