/*
 * Shows one GameObject chosen by where a collider inside this trigger lies relative to this
 * object. While a matching collider stays, the signed angle from this forward to the direction
 * toward it, about this object's up, activates the first option whose range contains it and hides
 * the rest; the default object shows only when none match. Leaving the trigger, or SetActiveToggle
 * with null, hides every option and shows the default.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions.Triggers
{
    public class InTriggerDirectionalToggle : MonoBehaviour
    {
        [SerializeField]
        private DirectionalToggleOption[] _toggles = new DirectionalToggleOption[0];

        [SerializeField]
        private GameObject _defaultObject;

        [Header("Optional")]
        [SerializeField]
        private string _requiredTag;

        public DirectionalToggleOption[] AllToggles { get { return _toggles; } }

        private void Awake()
        {
            ResetToDefault();
        }

        private void OnTriggerStay(Collider other)
        {
            if(!string.IsNullOrEmpty(_requiredTag) && !other.gameObject.CompareTag(_requiredTag))
            {
                return;
            }

            // Uses the direction from this object to the collider's position, so the result
            // depends on where the collider stands, not which way it faces.
            var toOther = other.transform.position - transform.position;
            var signedAngle = Vector3.SignedAngle(transform.forward, toOther, transform.up);
            var foundToggle = false;
            for(var i = 0; i < _toggles.Length; i++)
            {
                // Every display is hidden before testing, so only the first matching option in
                // array order stays visible.
                _toggles[i].SetActive(false);
                var isBetween = IsBetween(signedAngle, _toggles[i].MinAngle, _toggles[i].MaxAngle);
                if(!foundToggle && isBetween)
                {
                    foundToggle = true;
                    _toggles[i].SetActive(true);
                }
            }

            if (_defaultObject != null) { _defaultObject.SetActive(!foundToggle); }
        }

        private bool IsBetween(float signedAngle, float minAngle, float maxAngle)
        {
            // Example: a range of 135 to -135 covers the rear; angle 180 becomes 45 and the bound
            // -270 wraps to 90, so 45 < 90 is inside.
            signedAngle -= minAngle;
            maxAngle -= minAngle;

            if (signedAngle < 0)
            {
                signedAngle += 360;
            }

            if (maxAngle < 0)
            {
                maxAngle += 360;
            }

            return signedAngle < maxAngle;
        }

        private void OnTriggerExit(Collider other)
        {
            if (string.IsNullOrEmpty(_requiredTag) || other.gameObject.CompareTag(_requiredTag))
            {
                ResetToDefault();
            }
        }

        private void ResetToDefault()
        {
            for (var i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].SetActive(false);
            }

            if (_defaultObject != null) { _defaultObject.SetActive(true); }
        }

        public void SetActiveToggle(DirectionalToggleOption toggle)
        {
            if(toggle == null)
            {
                ResetToDefault();
                return;
            }

            // Options are matched by reference, so a toggle not in the array leaves every option
            // and the default hidden.
            if (_defaultObject != null) { _defaultObject.SetActive(false); }

            for (var i = 0; i < _toggles.Length; i++)
            {
                _toggles[i].SetActive(toggle == _toggles[i]);
            }
        }
    }
}
