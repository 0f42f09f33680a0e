/*
 * Shows the active interactable's label by listening to one interactor's OnInteractableUpdated
 * event and passing the label to a text display handler. The default handler is used unless the
 * interactable carries an ITextDisplayHandlerArgsProvider whose override key matches a handler in
 * the dictionary built by Init. In that case the matching handler shows the label and the default
 * is hidden. Init must run before any update arrives, because updates read that dictionary.
 * Pausing hides everything, and resuming redraws the interactor's current interactable.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class InteractionUI : MonoBehaviour, IKeysProvider
    {
        private Interactor _interactor;
        [SerializeField]
        private GameObject _interactionUiRoot;
        [SerializeField]
        private LPEngine.UI.BaseTextDisplayHandler _defaultTextDisplayHandler;
        [SerializeField]
        private LPEngine.UI.BaseTextDisplayHandler[] _textDisplayHandlerOverrides;
        private LPEngine.UI.BaseTextDisplayHandler _overrideTextDisplayHandler;
        
        
        private Coroutine _labelCoroutine;
        private Dictionary<string, LPEngine.UI.BaseTextDisplayHandler> _displayHandlerDict;

        public bool IsShowing => InternalIsShowing();
        private bool InternalIsShowing()
        {
            // While an override handler is active, its state alone decides; the default handler is
            // ignored.
            if (_overrideTextDisplayHandler != null) { return _overrideTextDisplayHandler.IsShowing; }

            return _defaultTextDisplayHandler != null && _defaultTextDisplayHandler.IsShowing;
        }

        public void Init()
        {
            _displayHandlerDict = new Dictionary<string, UI.BaseTextDisplayHandler>();
            _defaultTextDisplayHandler.Init();

            // Add the default key to the Dict
            _displayHandlerDict.Add(_defaultTextDisplayHandler.Key, _defaultTextDisplayHandler);

            // Add all our alt displays to the dict
            foreach (var altDisplayHandler in _textDisplayHandlerOverrides)
            {
                altDisplayHandler.Init();

                // Overrides start hidden, so only the default can appear until an interactable
                // asks for another handler.
                altDisplayHandler.DoHide();

                string key = altDisplayHandler.Key;
                // On duplicate keys the first handler wins, including a clash with the default's
                // key.
                if(!_displayHandlerDict.ContainsKey(key))
                {
                    _displayHandlerDict.Add(key, altDisplayHandler);
                }
            }
        }

        public void SetColor(Color color)
        {
            if(_textDisplayHandlerOverrides != null)
            {
                foreach (var altDisplayHandler in _textDisplayHandlerOverrides)
                {
                    altDisplayHandler.SetColor(color);
                }
            }
            _defaultTextDisplayHandler.SetColor(color);
        }

        public void SetInteractor(Interactor newInteractor)
        {
            if (newInteractor == null) return;

            if (_interactor != null)
            {
                _interactor.OnInteractableUpdated -= OnInteractableUpdated;
            }

            _interactor = newInteractor;
            // Removing before adding keeps the handler subscribed only once, even when the same
            // interactor is set again.
            _interactor.OnInteractableUpdated -= OnInteractableUpdated;
            _interactor.OnInteractableUpdated += OnInteractableUpdated;
        }

        private void OnEnable()
        {
            if (_interactor != null)
            {
                // Resubscribes after OnDisable dropped the handler, using the same remove-then-add
                // guard against double subscription.
                _interactor.OnInteractableUpdated -= OnInteractableUpdated;
                _interactor.OnInteractableUpdated += OnInteractableUpdated;
            }
        }

        private void OnDisable()
        {
            if (_interactor != null)
            {
                _interactor.OnInteractableUpdated -= OnInteractableUpdated;
            }
        }

        /// <summary>
        /// Chooses the handler for this interactable, hides any override being replaced, then shows
        /// the label. Null hides every handler and drops the override.
        /// </summary>
        private void OnInteractableUpdated(Interactable obj)
        {
            if (obj != null)
            {
                var overrideDisplayHandler = obj.GetComponent<ITextDisplayHandlerArgsProvider>();
                if(overrideDisplayHandler != null)
                {
                    string overrideKey = overrideDisplayHandler.OverrideTextDisplayKey;
                    if(!string.IsNullOrEmpty(overrideKey) && _displayHandlerDict.ContainsKey(overrideKey))
                    {
                        var newOverrideHandler = _displayHandlerDict[overrideKey];
                        // Switching between two different override handlers hides the old one.
                        // Keeping the same handler skips the hide.
                        if(_overrideTextDisplayHandler != null && _overrideTextDisplayHandler != newOverrideHandler)
                        {
                            _overrideTextDisplayHandler.DoHide();
                        }

                        _overrideTextDisplayHandler = newOverrideHandler;
                    } else if(_overrideTextDisplayHandler != null)
                    {
                        // A provider with an empty or unknown key falls back to the default
                        // handler and drops any previous override.
                        _overrideTextDisplayHandler.DoHide();
                        _overrideTextDisplayHandler = null;
                    }
                    
                }
                else if(_overrideTextDisplayHandler != null)
                {
                    // An interactable without a provider also drops any override.
                    _overrideTextDisplayHandler.DoHide();
                    _overrideTextDisplayHandler = null;
                }

                string interactionLabel = obj.InteractionLabel;
                // The provider is passed on even when no override was chosen. For example, a
                // provider with an empty override key still gives its args to the default handler.
                if(_overrideTextDisplayHandler != null)
                {
                    _defaultTextDisplayHandler.DoHide();
                    _overrideTextDisplayHandler.DoShow(interactionLabel, overrideDisplayHandler);
                } else
                {
                    _defaultTextDisplayHandler.DoShow(interactionLabel, overrideDisplayHandler);
                }
            }
            else
            {
                if(_overrideTextDisplayHandler != null)
                {
                    _overrideTextDisplayHandler.DoHide();
                    _overrideTextDisplayHandler = null;
                }

                _defaultTextDisplayHandler.DoHide();
            }
        }

        public void ClearInteractionUi()
        {
            // Hides everything and detaches from the interactor. SetInteractor must be called
            // again before updates resume.
            OnInteractableUpdated(null);
            if (_interactor != null)
            {
                _interactor.OnInteractableUpdated -= OnInteractableUpdated;
            }
            _interactor = null;
        }

        public void SetPauseState(bool isPaused)
        {
            // Handlers are hidden whether pausing or resuming. On resume, the interactor's current
            // interactable, possibly null, is redrawn so the label matches what is active now.
            OnInteractableUpdated(null);
            _interactionUiRoot.SetActive(!isPaused);

            if (!isPaused && _interactor != null)
            {
                OnInteractableUpdated(_interactor.ActiveInteractable);
            }
        }

        // IKeysProvider
        public string[] GetKeys()
        {
            // Only override handler keys are listed; the default handler's key is not included.
            List<string> keys = new List<string>();
            if (_textDisplayHandlerOverrides != null) {
                foreach (var altDisplayHandler in _textDisplayHandlerOverrides)
                {
                    keys.Add(altDisplayHandler.Key);
                }
            }

            return keys.ToArray();
        }
    }
}
