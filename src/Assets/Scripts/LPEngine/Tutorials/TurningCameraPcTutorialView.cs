/*
 * Counts a completion on any frame where the input manager reports a left or right menu navigation
 * value. Up, down or no navigation does not count.
 */
using Norvonor.LPEngine.Inputs;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class TurningCameraPcTutorialView : PcTutorialView
    {
        protected override bool IsTutorialCompleted()
        {
            int value;
            if (GameManager.INPUT.GetMenuNav(out value))
            {
                if (value == (int)BaseInputManager.NavDirections.Right || value == (int)BaseInputManager.NavDirections.Left)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
