/*
 * Links an interactor to this multi-prompt interactable while the interactor's collider is inside
 * this object's trigger, and unlinks it on exit or when the object is disabled. The interactor is
 * cached so OnDisable can clear it. When an interaction leaves the object unable to interact
 * again, the object deactivates itself, and OnDisable then removes it from that cached interactor.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class InTriggerMultiPromptInteractable : MultiPromptInteractable
    {
        // Tag of the collider that should trigger the interactable
        [SerializeField]
        private string _requiredTag;

        // Cached interactor
        private Interactor _activeInteractor;

        // Set and clear the interactable on corresponding collider's Interactor
        private void OnTriggerEnter(Collider other)
        {
            // An empty required tag accepts any collider. Otherwise only colliders with the
            // matching tag can set this interactable; the exit handler does not check the tag.
            if (!string.IsNullOrEmpty(_requiredTag) && !other.CompareTag(_requiredTag)) return;
            Interactor otherInteractor = other.GetComponent<Interactor>();
            if(otherInteractor != null)
            {
                _activeInteractor = otherInteractor;
                otherInteractor.SetInteractable(this);
            }
        }
        private void OnTriggerExit(Collider other)
        {
            Interactor otherInteractor = other.GetComponent<Interactor>();
            if (otherInteractor != null)
            {
                _activeInteractor = null;
                otherInteractor.ClearInteractable(this);
            }
        }

        public override void Interact()
        {
            base.Interact();
            if (!CanInteract())
                gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            if(_activeInteractor != null)
            {
                _activeInteractor.ClearInteractable(this);
            }
        }
    }
}
