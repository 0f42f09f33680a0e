/*
 * Holds at most one active interactable for its owner and broadcasts each change through
 * OnInteractableUpdated, which listeners such as the interaction UI use to redraw the prompt.
 * Subclasses decide what to set, for example from casts. Interact forwards the action to the
 * active interactable and returns true only when one exists and no dialog is running.
 */
using System;
using UnityEngine;


namespace Norvonor.LPEngine.Interactables
{
    public class Interactor : MonoBehaviour
    {
        protected Interactable _activeInteractable;

        public Action<Interactable> OnInteractableUpdated;

        public Interactable ActiveInteractable => _activeInteractable;

        public void SetInteractable(Interactable interactable)
        {
            // A non-null interactable that cannot interact is ignored. Passing null instead clears
            // the current one, and the event then fires with null.
            if (interactable != null && !interactable.CanInteract()) return;
            if (_activeInteractable != null && _activeInteractable != interactable)
                _activeInteractable.OnClearInteractable();
            _activeInteractable = interactable;
            if(interactable != null)
                interactable.OnSetActiveInteractable(this);
            OnInteractableUpdated?.Invoke(_activeInteractable);
        }

        public void ClearInteractable(Interactable interactable)
        {
            if (interactable == _activeInteractable && interactable != null)
            {
                _activeInteractable.OnClearInteractable();
                _activeInteractable = null;
            }
            OnInteractableUpdated?.Invoke(_activeInteractable);
        }

        public bool Interact()
        {
            if (GameManager.DIALOG != null && GameManager.DIALOG.IsInDialog) return false;
            if(_activeInteractable != null)
            {
                _activeInteractable.Interact();
                return true;
            }
            return false;
        }
    }
}
