/*
 * Starts the dialog manager's dialog for a character and scene key. It runs the OnDialogStart hook
 * first and passes OnDialogOver as the completion callback. Subclasses reuse DisplayDialog with
 * other keys and override the hooks.
 */
using Norvonor.LPEngine.Dialogs;
using UnityEngine;


namespace Norvonor.LPEngine.Actions
{
    public class DisplayDialogFromKeyAction : BaseDisplayDialogAction
    {
        [SerializeField]
        private string _character;
        [CategorizedDropdown(typeof(DialogLoader))]
        [SerializeField]
        private string _sceneKey;

        protected string Character => _character;
        protected string SceneKey => _sceneKey;

        public override void DoAction()
        {
            DisplayDialog(_character, _sceneKey);
        }

        protected void DisplayDialog(string character, string key)
        {
            OnDialogStart();
            GameManager.DIALOG.RunDialog(character, key, OnDialogOver);
        }

        protected virtual void OnDialogStart() { }
        protected override void OnDialogOver()
        {
            base.OnDialogOver();
        }
    }
}
