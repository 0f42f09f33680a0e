/*
 * Action that asks the tutorial manager to show the tutorial with the chosen key; the inspector
 * dropdown lists the keys of BaseTutorialView objects.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class ShowTutorialAction : BaseAction
    {
        [KeyedStringDropdown(typeof(BaseTutorialView))]
        [SerializeField]
        private string _tutorialKey;

        public override void DoAction()
        {
            if (GameManager.TUTORIAL != null)
            {
                GameManager.TUTORIAL.ShowTutorial(_tutorialKey);
            }
        }
    }
}
