/*
 * Tells the game manager to refresh its load data.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class RefreshLoadAction : BaseAction
    {
        public override void DoAction()
        {
            GameManager.GAME.RefreshLoadData();
        }
    }
}
