/*
 * Runs a dialog as an interaction action. It pauses the game, hands the serialized MonoDialog to
 * the dialog system, and unpauses when the dialog's completion callback fires.
 */
using Norvonor.LPEngine.Dialogs;
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class DisplayDialogAction : BaseDisplayDialogAction
    {
        [SerializeField] private MonoDialog MonoDialog;

        public override void DoAction()
        {
            OnDialogStart();

            GameManager.DIALOG.RunDialog( MonoDialog, OnDialogOver );
        }

        private void OnDialogStart()
        {
            GameManager.GAME.SetPause( true, gameObject, "" );
        }

        /// <summary>
        /// Unpauses before the base handler runs, passing the same gameObject that was used when
        /// pausing.
        /// </summary>
        protected override void OnDialogOver()
        {
            GameManager.GAME.SetPause( false, gameObject, "" );
            base.OnDialogOver();
        }
    }
}
