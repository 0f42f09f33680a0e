/*
 * While enabled, registers itself as the override transition source with the dialog manager, but
 * only when GameManager.DIALOG is a DialogManagerWithTransitions. It holds the in and out
 * transition arguments that the manager can read.
 */
using Norvonor.LPEngine.Transitions;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class OverrideDialogTransitionProvider : MonoBehaviour
    {
        [SerializeField] private BaseTransitionArgs _transitionInArgs;
        [SerializeField] private BaseTransitionArgs _transitionOutArgs;

        public BaseTransitionArgs TransitionInArgs => _transitionInArgs;
        public BaseTransitionArgs TransitionOutArgs => _transitionOutArgs;

        private void OnEnable()
        {
            if (GameManager.DIALOG != null)
            {
                if (GameManager.DIALOG is DialogManagerWithTransitions dm)
                {
                    dm.SetOverrideTransitionProvider(this);
                }
            }
        }
        
        private void OnDisable()
        {
            if (GameManager.DIALOG != null)
            {
                if (GameManager.DIALOG is DialogManagerWithTransitions dm)
                {
                    // Clears the override whether or not this instance is the one currently
                    // registered, so disabling any provider removes the current override.
                    dm.SetOverrideTransitionProvider(null);
                }
            }
        }
    }
}
