/*
 * Drives one menu context. It owns a set of views keyed by name, tracks one active view and one
 * active selectable, and each frame passes navigation, interact and back input to them.
 * EnterContext must run before OpenView or GoHome, because EnterContext builds the view lookup
 * through Init. Opening a view first deselects the current selectable, then closes the active view
 * and opens the new one from the close callback; the active view and selection change only when
 * that open completes. ExitContext and ForceClosed both hide the root and clear the selection, but
 * only ExitContext goes through the view's Close callback and runs the exit action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Actions;

namespace Norvonor.LPEngine.MVC
{
    public class BaseViewContext : MonoBehaviour
    {
        /// <summary>
        /// Lock name checked against the game pause state; while that state reports paused, Update
        /// ignores all input.
        /// </summary>
        public const string PAUSE_LOCK = "CONTEXT_PAUSE_LOCK";

        [SerializeField] private GameObject _contextRoot;
        [SerializeField] private BaseView[] _views;
        [SerializeField] private BaseView _startView;
        [SerializeField] private ContextSoundPlayer _contextSoundPlayer;
        [SerializeField] private bool _enterContextOnStart;
        /// <summary>
        /// Seconds that must pass before input is read; the timer restarts after each successful
        /// interact.
        /// </summary>
        [SerializeField] private float _interactionDelay = 0.02f;

        [SerializeField] private BaseAction _onContextEnteredAction;
        [SerializeField] private BaseAction _onContextExitedAction;

        private bool _isOpen;

        private Action _onContextExited;
        private Action _onContextEntered;

        private Dictionary<string, BaseView> _viewDict;
        private BaseViewSelectable _activeSelection;
        private BaseView _activeView;
        private bool _isOpeningView;
        /// <summary>
        /// Guards Init so views are initialised and registered only once, even across repeated
        /// EnterContext calls.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Counts up from 0 toward _interactionDelay; see Update.
        /// </summary>
        private float _interactDelayTimer;

        /// <summary>
        /// Force-closes every open context found in the scene and skips closed ones;
        /// FindObjectsOfType only returns active objects, so contexts on inactive objects are not
        /// reached.
        /// </summary>
        public static void CloseAllContexts()
        {
            foreach (BaseViewContext context in FindObjectsOfType<BaseViewContext>())
            {
                if (context != null && context._isOpen)
                {
                    context.ForceClosed();
                }
            }
        }

        public Action OnContextOpened { get => _onContextEntered; set => _onContextEntered = value; }
        public Action OnContextClosed { get => _onContextExited; set => _onContextExited = value; }

        protected void Start()
        {
            // The root starts hidden; EnterContext shows it again.
            _contextRoot.SetActive(false);
            if (_enterContextOnStart)
            {
                EnterContext(null);
            }
        }

        /// <summary>
        /// Calls Init on each view and maps it by its Key; when two views share a key, both are
        /// initialised but only the first can be reached through OpenView.
        /// </summary>
        private void Init()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;

            _viewDict = new Dictionary<string, BaseView>();
            foreach (BaseView view in _views)
            {
                view.Init(this);
                string key = view.Key;
                if (!_viewDict.ContainsKey(key))
                {
                    _viewDict.Add(key, view);
                }
            }
        }

        private bool OnBackButton()
        {
            // True only when the active view handled the back press, which is what makes Update
            // play the cancel sound.
            return _activeView != null && _activeView.OnBackButton();
        }

        protected virtual void Update()
        {
            if (!_isOpen || GameManager.PAUSE.IsPaused(PAUSE_LOCK))
            {
                return;
            }

            // Example: with the default 0.02 s delay at about 60 fps (0.0167 s per frame), the
            // timer goes 0, then 0.0167, then 0.0333, so two frames are skipped before input is
            // read again.
            if (_interactDelayTimer < _interactionDelay)
            {
                _interactDelayTimer += Time.deltaTime;
                return;
            }

            if (_activeSelection != null)
            {
                // The selectable reports that it moved and which target it moved to. The old one
                // is deselected before the new one is selected, so only one shows its selection
                // effect, and the view is told about the change.
                if (_activeSelection.OnSelectedUpdate(out BaseViewSelectable newSelection))
                {
                    PlaySound(ContextSoundPlayer.SoundKey.Move);
                    _activeSelection.OnDeselect();
                    newSelection.OnSelect();
                    _activeSelection = newSelection;
                    _activeView.UpdateSelectable(newSelection);
                }

                if (GameManager.INPUT.GetInteractDown())
                {
                    // A successful interact plays the select sound and restarts the input delay.
                    // Either way the frame ends here, so the back button is not read on the same
                    // frame as an interact press.
                    if (_activeSelection.OnInteract())
                    {
                        ContextSoundPlayer.SoundKey soundKey = ContextSoundPlayer.SoundKey.Select;
                        PlaySound(soundKey);
                        _interactDelayTimer = 0f;
                    }
                    return;
                }
            }

            // Back input is also read when nothing is selected, so a view with no selectables can
            // still be left.
            if (GameManager.INPUT.GetBackButtonDown())
            {
                if (OnBackButton())
                {
                    PlaySound(ContextSoundPlayer.SoundKey.Cancel);
                }
            }
        }

        public void EnterContext(Action onContextEntered = null)
        {
            // The root is shown before Init and GoHome, so the views opened below sit under an
            // active hierarchy.
            _isOpen = true;
            _contextRoot.SetActive(true);
            Init();
            // The caller's callback runs when the start view finishes opening, whereas
            // OnContextOpened and the entered action below run as soon as GoHome returns.
            GoHome(onContextEntered);

            this._onContextEntered?.Invoke();
            if (_onContextEnteredAction != null)
            {
                _onContextEnteredAction.DoAction();
            }
        }

        public void ExitContext(Action onContextExited)
        {
            // Cleared first so Update stops reading input while the view closes.
            _isOpen = false;
            if (_activeSelection != null)
            {
                _activeSelection.OnDeselect();
                _activeSelection = null;
            }
            if (_activeView != null)
            {
                // The caller's callback goes to the view's Close, so it fires when the view
                // reports it is closed; with no active view it fires at once.
                _activeView.Close(onContextExited);
            }
            else
            {
                onContextExited?.Invoke();
            }

            GameManager.INPUT.SetInteractDelay(3);
            _contextRoot.SetActive(false);
            _onContextExited?.Invoke();
            if (_onContextExitedAction != null)
            {
                _onContextExitedAction.DoAction();
            }
        }

        /// <summary>
        /// Immediate teardown: the active view is hidden through its ForceClosed instead of Close,
        /// and no exit action or input delay is applied, but OnContextClosed is still raised.
        /// </summary>
        public void ForceClosed()
        {
            if (_activeSelection != null)
            {
                _activeSelection.OnDeselect();
                _activeSelection = null;
            }

            if (_activeView != null)
            {
                _activeView.ForceClosed();
            }

            _isOpen = false;
            _contextRoot.SetActive(false);
            _onContextExited?.Invoke();
        }

        public void PlaySound(ContextSoundPlayer.SoundKey key)
        {
            if (_contextSoundPlayer != null)
            {
                _contextSoundPlayer.PlaySound(key);
            }
        }
        
        public void GoHome(Action onViewOpened)
        {
            // Precondition: _startView must be set, and Init must have run (see EnterContext).
            OpenView(_startView.Key, onViewOpened);
        }

        public void OpenView(string viewKey, Action onViewOpened = null)
        {
            // Only one open may be in flight; a request made while another view is still opening
            // is dropped with a warning, not queued.
            if (_isOpeningView)
            {
                Debug.LogWarningFormat("Trying to open view: {0} - while other view is still opening.", viewKey);
                return;
            }

            if (_viewDict.ContainsKey(viewKey))
            {
                BaseView view = _viewDict[viewKey];
                if (view != null)
                {
                    Internal_OpenView(view, onViewOpened);
                }
                else 
                {
                    Debug.LogWarning("Null View, somehow...");
                }
            }
            else
            {
                Debug.LogWarningFormat("No view: {0} - registered on the context: {1}", viewKey, gameObject);
            }
        }

        /// <summary>
        /// The local function OpenViewComplete is handed to the view's Open and captures both the
        /// target view and the caller's callback.
        /// </summary>
        private void Internal_OpenView(BaseView view, Action onViewOpened)
        {
            _isOpeningView = true;

            if (_activeSelection != null)
            {
                _activeSelection.OnDeselect();
                _activeSelection = null;
            }

            if (_activeView != null)
            {
                // The new view is opened from the old view's close callback, so the close always
                // comes first; requesting the active view's key closes and reopens that same view.
                _activeView.Close(() =>
                {
                    view.Open(OpenViewComplete);
                });
            }
            else
            {
                view.Open(OpenViewComplete);
            }

            // Runs when the view reports it is open. It clears the in-flight flag, makes the view
            // active and selects its start selectable, which may be null, then notifies the
            // caller.
            void OpenViewComplete()
            {
                _isOpeningView = false;
                _activeView = view;
                _activeSelection = view.StartSelectable;

                if (_activeSelection != null)
                {
                    _activeSelection.OnSelect();
                }

                onViewOpened?.Invoke();
            }
        }
    }
}
