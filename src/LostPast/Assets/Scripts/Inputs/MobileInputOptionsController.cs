/*
 * Binds two settings sliders to the MobileInputManager found in the scene and shows each value as
 * text. Listeners are added on enable and removed on disable, and the sliders start from the
 * manager's current values. Without a manager, the labels still follow the sliders but nothing is
 * stored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Inputs
{
    public class MobileInputOptionsController : MonoBehaviour
    {
        [SerializeField] private Slider _touchSensitivitySlider;
        [SerializeField] private TextMeshProUGUI _touchSensitivityDisplay;
        [SerializeField] private Slider _menuNavDeadzoneSlider;
        [SerializeField] private TextMeshProUGUI _menuNavDeadzoneDisplay;

        private MobileInputManager _mobileInput;
        
        private void OnEnable()
        {
            // Looked up again on every enable, so a manager created later is found the next time
            // the panel opens.
            _mobileInput = FindObjectOfType<MobileInputManager>();

            _touchSensitivitySlider.onValueChanged.AddListener(OnSensitivitySliderChanged);
            _menuNavDeadzoneSlider.onValueChanged.AddListener(OnMenuNavDeadzoneChanged);

            if (_mobileInput != null)
            {
                // The listeners are already attached, so a change in slider value here also runs
                // the handlers, which write the same value back to the manager.
                _touchSensitivitySlider.value = _mobileInput.TouchSensitivity;
                _menuNavDeadzoneSlider.value = _mobileInput.MenuNavDeadzone;
                _touchSensitivityDisplay.text = _mobileInput.TouchSensitivity.ToString();
                _menuNavDeadzoneDisplay.text = _mobileInput.MenuNavDeadzone.ToString();
            }
        }

        private void OnDisable()
        {
            _touchSensitivitySlider.onValueChanged.RemoveListener(OnSensitivitySliderChanged);
            _menuNavDeadzoneSlider.onValueChanged.RemoveListener(OnMenuNavDeadzoneChanged);
        }

        private void OnSensitivitySliderChanged(float newValue)
        {
            _touchSensitivityDisplay.text = newValue.ToString();

            if(_mobileInput != null)
            {
                _mobileInput.TouchSensitivity = newValue;
            }
        }

        private void OnMenuNavDeadzoneChanged(float newValue)
        {
            _menuNavDeadzoneDisplay.text = newValue.ToString();

            if(_mobileInput != null)
            {
                _mobileInput.MenuNavDeadzone = newValue;
            }
        }
    }
}
