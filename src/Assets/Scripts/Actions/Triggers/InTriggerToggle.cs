/*
 * Switches between two GameObjects as a collider enters or leaves this trigger: _objectOut shows
 * while nothing is inside, _objectIn while something is. Start forces the outside state whatever
 * the scene held.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class InTriggerToggle : MonoBehaviour
    {
        [SerializeField]
        private GameObject _objectOut;

        [SerializeField]
        private GameObject _objectIn;

        [Header("Optional")]
        [SerializeField]
        private string _requiredTag;

        private void Start()
        {
            SetToggleState(false);
        }

        private void OnTriggerEnter(Collider other)
        {
            // An empty tag accepts any collider; otherwise only colliders with that tag switch the
            // state.
            if (string.IsNullOrEmpty(_requiredTag) || other.CompareTag(_requiredTag))
            {
                SetToggleState(true);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Entries are not counted, so any matching exit restores the outside state even if
            // another matching collider remains inside.
            if (string.IsNullOrEmpty(_requiredTag) || other.CompareTag(_requiredTag))
            {
                SetToggleState(false);
            }
        }

        private void SetToggleState(bool isInToggle)
        {
            if (_objectOut != null)
            {
                _objectOut.SetActive(!isInToggle);
            }

            if (_objectIn != null)
            {
                _objectIn.SetActive(isInToggle);
            }
        }
    }
}
