/*
 * Resumes the game by calling the game manager's continue routine when the action fires.
 */
using UnityEngine;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Transitions;

namespace Norvonor.LPEngine.Actions
{
    public class ContinueGameAction : BaseAction
    {
        public override void DoAction()
        {
            GameManager.GAME.ContinueGame();
        }
    }
}
