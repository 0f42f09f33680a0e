/*
 * Asks the save manager to save, and does nothing when no save manager is present.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class DoSaveGameAction : BaseAction
    {
        public override void DoAction()
        {
            if (GameManager.SAVE != null)
            {
                GameManager.SAVE.Save();
            }
        }
    }
}
