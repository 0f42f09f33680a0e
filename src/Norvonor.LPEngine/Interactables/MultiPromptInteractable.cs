using Norvonor.LPEngine.Actions;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    /// <summary>
    /// Steps through _promptStrings one interaction at a time, and calls base.Interact only once
    /// the cycle has run past the last prompt. At least one prompt string is required, because
    /// Restart reads index 0.
    /// </summary>
    public class MultiPromptInteractable : Interactable
    {
        // Set in inspector --------------------------------------------------------------

        // Strings that form the prompt cycle
        [SerializeField]
        private string[] _promptStrings;
        // This interactable can only be interacted with once in its lifetime
        [SerializeField]
        protected bool _isOneShot = true;

        /// <summary>
        /// Keyed by the index reached after an interaction, so PromptIndex 1 fires on the first
        /// interaction.
        /// </summary>
        [SerializeField]
        private OnPromptActions[] _promptActions;



        // Local -------------------------------------------------------------

        // This interactable should no longer react
        private bool _isSpent;
        // Index of the current prompt in the prompt cycle
        private int _promptIndex;
        // Current prompt value
        private string _activeInteractionLabel;

        private Dictionary<int, OnPromptActions> _promptActionDict;

        public override string InteractionLabel => _activeInteractionLabel;



        // Init -----------------------------------------------------------------
        private void Awake()
        {
            _promptActionDict = new Dictionary<int, OnPromptActions>();
            foreach (var promptAction in _promptActions)
            {
                // For a duplicate PromptIndex the first entry wins and later ones are ignored.
                if (_promptActionDict.ContainsKey(promptAction.PromptIndex)) continue;

                _promptActionDict.Add(promptAction.PromptIndex, promptAction);
            }

            Restart();
        }

        // Prompt cycle back to first prompt
        private void Restart()
        {
            _promptIndex = 0;
            _activeInteractionLabel = _promptStrings[_promptIndex];
        }



        // Engine Calls -----------------------------------------------------------------
        public override bool CanInteract()
        {
            return !_isSpent;
        }



        // Event Callbacks -----------------------------------------------------------------

        // Implement Interactable.OnClearInteractable. Restart cycle always so if a player
        // comes back to the interactable they get the same prompt
        public override void OnClearInteractable()
        {
            Restart();
            base.OnClearInteractable();
        }

        // Implement Interactable.Interact. Progress the prompt cycle through each entry...
        // When prompt cycle reaches last potential prompt execute onSuccess events if
        // OneShot will be spent.
        public override void Interact()
        {
            if (_isSpent) return;
            // The index advances before the action lookup, so actions can fire for indices 1 to
            // Length. For example, with 3 prompts the third interaction reaches index 3, runs its
            // action if one is set, then calls base.Interact.
            _promptIndex += 1;

            if(_promptActionDict.ContainsKey(_promptIndex))
            {
                BaseAction action = _promptActionDict[_promptIndex].OnPromptAction;
                if(action != null)
                {
                    action.DoAction();
                }
            }

            // If the interactable is not one-shot, further interactions keep calling base.Interact
            // with the last label until OnClearInteractable restarts the cycle.
            if (_promptIndex >= _promptStrings.Length)
            {
                if(_isOneShot)
                {
                    _isSpent = true;
                }
                base.Interact();
            }
            else
            {
                _activeInteractionLabel = _promptStrings[_promptIndex];

                if (Interactor != null)
                {
                    // Re-broadcasts so the UI shows the new label even though the interactor's
                    // target has not changed.
                    Interactor.OnInteractableUpdated?.Invoke(this);
                }
                    
            }
        }

        // Serializable Classes ---------------------------------------------------------------
        [System.Serializable]
        public class OnPromptActions
        {
            public int PromptIndex;

            public BaseAction OnPromptAction;
        }
    }
}
