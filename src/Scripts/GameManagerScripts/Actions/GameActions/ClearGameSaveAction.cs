/*
 * Clears the saved game through the game manager.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class ClearGameSaveAction : BaseAction
    {
        public override void DoAction()
        {
            GameManager.GAME.ClearSave();
        }
    }
}
