/*
 * Action that finds a PauseMenuController in the scene and opens its pause menu, if one exists.
 */
using Norvonor.LPEngine.UI;

namespace Norvonor.LPEngine.Actions
{
	public class OpenPauseMenuAction : BaseAction
	{
		public override void DoAction()
		{
			var menuController = FindObjectOfType<PauseMenuController>();
			if(menuController != null)
			{
				menuController.OpenPauseMenu();
			}
		}
	}
}
