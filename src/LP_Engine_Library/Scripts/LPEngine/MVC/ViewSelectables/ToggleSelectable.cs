/*
 * An on/off selectable. Interact flips the value, shows or hides the toggle object and reports the
 * value through a bool action, while an optional bool option supplies the starting value and later
 * changes.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Options;

namespace Norvonor.LPEngine.MVC
{
    public class ToggleSelectable : BaseViewSelectable
    {
        [SerializeField] private GameObject _toggleObj;
        [FormerlySerializedAs("_optionProvider")]
        [SerializeField] private GetOption_Bool GetOption;
        [SerializeField] private BoolAction _onValueSet;

        private bool _isToggled;

        private void OnEnable()
        {
            if (GetOption != null)
            {
                // Subscribed on enable and removed on disable, so only an enabled toggle follows
                // option changes.
                GetOption.OnOptionsUpdated += OptionsUpdated;
                _isToggled = GetOption.GetOptionValue();
                // Without an option provider the value starts false and the toggle object keeps
                // its scene state until the first interact.
                _toggleObj.SetActive(_isToggled);
            }
        }

        private void OnDisable()
        {
            if (GetOption != null)
            {
                GetOption.OnOptionsUpdated -= OptionsUpdated;
            }
        }

        private void OptionsUpdated(bool obj)
        {
            _isToggled = obj;
            _toggleObj.SetActive(_isToggled);
        }

        public override bool OnInteract()
        {
            _isToggled = !_isToggled;
            _toggleObj.SetActive(_isToggled);
            if (_onValueSet != null)
            {
                _onValueSet.DoAction(_isToggled);
            }
            // Always true, so every interact lets the context play the select sound and restart
            // its input delay.
            return true;
        }
    }
}
