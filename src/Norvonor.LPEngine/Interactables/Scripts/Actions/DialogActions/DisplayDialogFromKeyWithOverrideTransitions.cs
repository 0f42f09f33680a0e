/*
 * Before the dialog starts, passes its out and in transition arguments to the dialog manager, but
 * only when that manager supports transitions. Otherwise the dialog runs without overrides.
 */
using Norvonor.LPEngine.Transitions;
using UnityEngine;


namespace Norvonor.LPEngine.Actions
{
    public class DisplayDialogFromKeyWithOverrideTransitions : DisplayDialogFromKeyAction
    {
        [SerializeField]
        private BaseTransitionArgs _transitionOut;
        [SerializeField]
        private BaseTransitionArgs _transitionIn;

        protected override void OnDialogStart()
        {
            DialogManagerWithTransitions dialogManagerWithTransitions = GameManager.DIALOG as DialogManagerWithTransitions;
            if (dialogManagerWithTransitions != null)
            {
                dialogManagerWithTransitions.SetOverrideTransitions(_transitionOut, _transitionIn);
            }

            base.OnDialogStart();
        }
    }
}
