/*
 * Shows the interaction tutorial only while the interaction UI exists and is showing, and counts
 * entering a dialog as completing it.
 */
namespace Norvonor.LPEngine.Tutorials
{
    public class InteractionPcTutorialView : PcTutorialView
    {
        protected override  bool InternalShouldShow()
        {
            // Don't show unless interactino UI is available
            if (GameManager.INTERACTION_UI != null && GameManager.INTERACTION_UI.IsShowing)
            {
                return true;
            }

            return false;
        }

        protected override bool IsTutorialCompleted()
        {
            // The base loop checks this every frame, and each frame spent in a dialog adds one
            // completion.
            if (GameManager.DIALOG.IsInDialog)
            {
                return true;
            }

            return false;
        }
    }
}
