/*
 * Lets the interactable fire once. After that its label is empty, CanInteract is false, an
 * interact delay is requested from the input manager if one exists, and the object deactivates
 * itself.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class OneShotInteractable : Interactable
    {
        private bool _isSpent;

        public override string InteractionLabel => _isSpent ? "" : _interactionLabel;

        public override bool CanInteract()
        {
            return !_isSpent;
        }

        public override void Interact()
        {
            if(_isSpent) { return; }

            base.Interact();
            _isSpent = true;
            if(GameManager.INPUT != null) GameManager.INPUT.SetInteractDelay(3);
            gameObject.SetActive(false);
        }
    }
}
