/*
 * Chooses and runs screen transitions. Init collects the BaseTransition components on children,
 * first per type wins, and makes sure an Instant transition exists to serve as fallback for
 * unregistered types. Starting a transition while one runs stops its coroutine, clears its
 * visuals, lifts any pause it set and calls its pending completion callback after the new one has
 * started. The coroutine sets the active transition, runs begin actions, shows the root, sets up,
 * optionally pauses, awaits DoTransition, unpauses, runs end actions, raises events, then hides
 * the root unless transitioning out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.Actions;
using Norvonor.Promises;
using UnityEngine;

namespace Norvonor.LPEngine.Transitions
{
    public class TransitionManager : MonoBehaviour
    {
        /// <summary>
        /// Shown for every transition, and left shown after a transition out so the screen stays
        /// covered.
        /// </summary>
        [SerializeField] GameObject _transtionRoot;

        Coroutine _runTransitionCoroutine;
        /// <summary>
        /// Completion callback of the running transition. It is cleared once DoTransition finishes,
        /// so stopping the coroutine afterwards does not call it again.
        /// </summary>
        Action _onRunningTransitionComplete;
        /// <summary>
        /// Set while the running transition holds a pause, so an interrupting call can lift it.
        /// </summary>
        bool _isPausingPlayer = false;
        
        Dictionary<TransitionTypes, BaseTransition> _transitionDictionary;
        BaseTransition _fallback;
        BaseTransition _activeTransition = null;

        bool _isInTransition = false;
        public bool IsInTransition => _isInTransition;

        public Action OnTransitionStart;
        public Action OnTransitionComplete;

        public enum TransitionTypes
        {
            None,
            Cut,
            Fade,
            Instant,
            Hotdog,
            Cutout
        }

        /// <summary>
        /// Must run before any RunTransition, because GetTransition reads the dictionary built
        /// here.
        /// </summary>
        public void Init()
        {
            _transitionDictionary = new Dictionary<TransitionTypes, BaseTransition>();
            foreach (var transition in GetComponentsInChildren<BaseTransition>())
            {
                if (!_transitionDictionary.ContainsKey(transition.GetTransitionType()))
                {
                    _transitionDictionary.Add(transition.GetTransitionType(), transition);
                }
            }

            // When no child provides Instant, one is added to this object so there is always a
            // fallback.
            if (!_transitionDictionary.ContainsKey(TransitionTypes.Instant))
            {
                var instantTransition = gameObject.AddComponent<InstantTransition>();
                _transitionDictionary.Add(TransitionTypes.Instant, instantTransition);
                _fallback = instantTransition;
            }
            else
            {
                _fallback = _transitionDictionary[TransitionTypes.Instant];
            }
        }

        BaseTransition GetTransition(TransitionTypes transitionType)
        {
            if (_transitionDictionary.ContainsKey(transitionType))
            {
                return _transitionDictionary[transitionType];
            }

            // For example, None, or Cutout with no child registered, runs the Instant transition.
            return _fallback;
        }

        /// <summary>
        /// Clears the visuals and the flag.
        /// </summary>
        public void ClearActiveTransition()
        {
            if (_activeTransition != null)
            {
                _activeTransition.ClearTransition();
                _activeTransition = null;
            }

            _isInTransition = false;
        }

        /// <summary>
        /// The promise is fulfilled through onTransitionComplete. If another RunTransition
        /// interrupts, that callback is still invoked, so the promise still resolves.
        /// </summary>
        public Promise RunTransition(BaseTransitionArgs args, bool isTransitionOut)
        {
            Promise result = new Promise();

            RunTransition(args, isTransitionOut, null, null , () => result.Fulfill());

            return result;
        }
        
        public void RunTransition(BaseTransitionArgs args, bool isTransitionOut, BaseAction[] onTransitionBegin = null, BaseAction[] onTransitionEnd = null, Action onTransitionComplete = null)
        {
            // The args must be non-null here, since the type is read from them.
            var type = args.Type;
            RunTransition(type, args, isTransitionOut, onTransitionBegin, onTransitionEnd , onTransitionComplete);
        }

        public void RunTransition(TransitionTypes transitionType, BaseTransitionArgs args, bool isTransitionOut, BaseAction[] onTransitionBegin, BaseAction[] onTransitionEnd, Action onTransitionComplete = null)
        {
            Action onStoppedTransitionComplete = null;
            // A transition is already running, so it is torn down before the new one begins.
            if (_runTransitionCoroutine != null)
            {
                StopCoroutine(_runTransitionCoroutine);

                if (_activeTransition != null)
                {
                    _activeTransition.ClearTransition();
                }

                if (_isPausingPlayer)
                {
                    GameManager.GAME.SetPause(false, gameObject);
                    _isPausingPlayer = false;
                }

                // Saved instead of called now, and invoked only after the replacement has started.
                onStoppedTransitionComplete = _onRunningTransitionComplete;
            }
            
            var transition = GetTransition(transitionType);
            
            _onRunningTransitionComplete = onTransitionComplete;
            _runTransitionCoroutine = StartCoroutine(C_RunTransition(transition, args, isTransitionOut, onTransitionBegin, onTransitionEnd, onTransitionComplete));
            // StartCoroutine has already run the new coroutine up to its first yield, so the old
            // callback sees IsInTransition true for the new transition.
            onStoppedTransitionComplete?.Invoke();
        }

        IEnumerator C_RunTransition(BaseTransition transition, BaseTransitionArgs args, bool isTransitionOut, BaseAction[] onTransitionBegin, BaseAction[] onTransitionEnd , Action onTransitionComplete = null)
        {
            _isInTransition = true;
            bool pausePlayer = false;
            // Null args mean no pause. SetUp receives null and falls back to defaults.
            if (args != null)
            {
                pausePlayer = args.PausePlayer;
            }

            // Clears any leftover visuals from the previous transition before the new one takes
            // over.
            if (_activeTransition != null)
            {
                _activeTransition.ClearTransition();
            }

            _activeTransition = transition;

            OnTransitionStart?.Invoke();

            if (onTransitionBegin != null)
                foreach (var action in onTransitionBegin)
                {
                    action.DoAction();
                }
            
            _transtionRoot.SetActive(true);

            transition.SetUp(args);

            
            if (pausePlayer)
            {
                GameManager.GAME.SetPause(true, gameObject);
                _isPausingPlayer = true;
            }
            
            yield return transition.DoTransition(isTransitionOut);
            // Cleared before the end steps, so an interrupt from here on cannot call this callback
            // a second time.
            _onRunningTransitionComplete = null;

            if (pausePlayer)
            {
                GameManager.GAME.SetPause(false, gameObject);
                _isPausingPlayer = false;
            }

            if (onTransitionEnd != null)
                foreach (var action in onTransitionEnd)
                {
                    action.DoAction();
                }
            OnTransitionComplete?.Invoke();
            onTransitionComplete?.Invoke();
            // The root is hidden only after a transition in (reveal), and stays active after a
            // transition out.
            if (!isTransitionOut)
            {
                _transtionRoot.SetActive(false);
            }
            _isInTransition = false;

            _runTransitionCoroutine = null;
        }
        
    }
}
