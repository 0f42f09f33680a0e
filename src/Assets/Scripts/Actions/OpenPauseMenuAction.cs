namespace Norvonor.LPEngine.Actions
{
	public class OpenPauseMenuAction : BaseAction
	{
		public override void DoAction()
		{
		}
	}
}
