/*
 * Plays the base dialog on the first call, then plays the follow-up key for the same character on
 * every later call.
 */
using UnityEngine;


namespace Norvonor.LPEngine.Actions
{
    public class DisplayDialogFromKeyWithFollowup : DisplayDialogFromKeyAction
    {
        [SerializeField]
        private string _followUpKey;


        private bool _hasFired;

        public override void DoAction()
        {
            if (!_hasFired)
            {
                base.DoAction();
                _hasFired = true;
            }
            else
            {
                DisplayDialog(Character, _followUpKey);
            }
        }
    }
}
