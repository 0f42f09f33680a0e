/*
 * Action that finds a PauseMenuController in the scene and toggles its pause menu open or closed.
 */
using Norvonor.LPEngine.UI;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
	public class TogglePauseMenuAction : BaseAction
	{
		public override void DoAction()
		{
			var menuController = FindObjectOfType<PauseMenuController>();
			if(menuController != null)
			{
				menuController.TogglePauseMenu();
			}
		}
	}
}
