/*
 * Action that clears the active tutorial when a tutorial manager is present.
 */
using Norvonor.LPEngine.Actions;

namespace Norvonor.LPEngine.Tutorials
{
    public class ClearTutorialAction : BaseAction
    {
        public override void DoAction()
        {
            if (GameManager.TUTORIAL != null)
            {
                GameManager.TUTORIAL.ClearActiveTutorial();
            }
        }
    }
}
