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
                if (value == 1 || value == 3)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
