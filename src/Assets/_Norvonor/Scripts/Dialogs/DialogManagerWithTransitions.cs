/*
 * Wraps every dialog in a pair of screen transitions, one before the dialog and one after it. For
 * each direction the arguments come from an explicit override first, then an override provider,
 * then the serialized default, and no transition runs if all of these are null. The explicit
 * overrides last for one dialog and are cleared when it ends or is closed, while the provider
 * stays until it is replaced. Before each transition runs, its colour is set from the colour
 * provider's dialog background entry when that manager exists.
 */
using System;
using Norvonor.LPEngine.Colors;
using Norvonor.LPEngine.Dialogs;
using Norvonor.Promises;
using UnityEngine;
using System.Collections;

namespace Norvonor.LPEngine.Transitions
{
    public class DialogManagerWithTransitions : DialogManager
    {
        [SerializeField] private BaseTransitionArgs _defaultTransitionOut;
        [SerializeField] private BaseTransitionArgs _defaultTransitionIn;
        private BaseTransitionArgs _transitionOut
        {
            get
            {
                if(_overrideTransitionOut != null)
                {
                    return _overrideTransitionOut;
                }
                // A provider whose out args are null falls through to the default rather than
                // disabling the transition.
                if(_overrideProvider != null && _overrideProvider.TransitionOutArgs != null)
                {
                    return _overrideProvider.TransitionOutArgs;
                }
                return _defaultTransitionOut;
            }
        }
        /// <summary>
        /// Read only after the dialog has run, so an override set during the dialog still applies
        /// to the closing transition.
        /// </summary>
        private BaseTransitionArgs _transitionIn
        {
            get
            {
                if (_overrideTransitionIn != null)
                {
                    return _overrideTransitionIn;
                }
                if (_overrideProvider != null && _overrideProvider.TransitionInArgs != null)
                {
                    return _overrideProvider.TransitionInArgs;
                }
                return _defaultTransitionIn;
            }
        }
        private BaseTransitionArgs _overrideTransitionOut;
        private BaseTransitionArgs _overrideTransitionIn;
        private OverrideDialogTransitionProvider _overrideProvider;
        private Coroutine _dialogWithTransitionsCoroutine;

        public void SetOverrideTransitions(BaseTransitionArgs transitionOut, BaseTransitionArgs transitionIn)
        {
            _overrideTransitionOut = transitionOut;
            _overrideTransitionIn = transitionIn;
        }
        public void SetOverrideTransitionProvider(OverrideDialogTransitionProvider provider)
        {
            _overrideProvider = provider;
        }

        public override void CloseDialog()
        {
            base.CloseDialog();
            // Stopping the coroutine skips its own reset at the end, so the overrides are cleared
            // here instead.
            if (_dialogWithTransitionsCoroutine != null)
            {
                StopCoroutine(_dialogWithTransitionsCoroutine);
                _dialogWithTransitionsCoroutine = null;
            }
            _overrideTransitionIn = null;
            _overrideTransitionOut = null;
        }

        public override void RunDialog(IDialog dialog, Action onDialogOver = null)
        {
            _isInDialog = true;
            // A dialog already running through this manager is abandoned without its closing
            // transition.
            if (_dialogWithTransitionsCoroutine != null)
            {
                StopCoroutine(_dialogWithTransitionsCoroutine);
            }
            _dialogWithTransitionsCoroutine = StartCoroutine(C_DialogWithTransitions(dialog, onDialogOver));
        }

        private IEnumerator C_DialogWithTransitions(IDialog dialog, Action onDialogOver)
        {
            BaseTransitionArgs transitionOut = _transitionOut;
            if (transitionOut != null)
            {
                if (ColorProviderManager.Instance != null)
                {
                    Color transitionColor = ColorProviderManager.Instance.GetColor(ColorKey.DialogBackground);
                    // Writes into the shared arguments component, so the colour stays on it for
                    // later users.
                    transitionOut.Color = transitionColor;
                }
                Promise execute = GameManager.TransitionManager.RunTransition(transitionOut, true);
                yield return new WaitUntil(() => execute.IsFulfilled());
                GameManager.TransitionManager.ClearActiveTransition();
            }

            // Yielding the base class's enumerator runs the dialog to completion inside this
            // coroutine before the in transition is considered.
            yield return C_RunDialog(dialog, onDialogOver);

            BaseTransitionArgs transitionIn = _transitionIn;
            // Skipped when another transition is already running at this point.
            if (transitionIn != null && GameManager.TransitionManager.IsInTransition == false)
            {
                if (ColorProviderManager.Instance != null)
                {
                    Color transitionColor = ColorProviderManager.Instance.GetColor(ColorKey.DialogBackground);
                    transitionIn.Color = transitionColor;
                }
                Promise execute = GameManager.TransitionManager.RunTransition(transitionIn, false);
                yield return new WaitUntil(() => execute.IsFulfilled());
            }

            _overrideTransitionIn = null;
            _overrideTransitionOut = null;
            _dialogWithTransitionsCoroutine = null;
        }
    }
}
