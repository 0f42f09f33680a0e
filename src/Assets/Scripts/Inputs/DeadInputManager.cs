/*
 * Null input source: every query reports no input, directions come back as None and interact
 * delays are ignored. InputManagerHub adds it to its GameObject and routes all calls to it while
 * input is disabled.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Inputs
{
	public class DeadInputManager: BaseInputManager
	{
		public override bool CheckForAnyInput()
		{
			return false;
		}

		public override bool InvertXAxis { get; set; }

		public override float GetHorizontal()
		{
			return 0f;
		}
		public override float GetHorizontalRaw()
		{
			return 0f;
		}
		public override float GetVertical()
		{
			return 0f;
		}
		public override float GetVerticalRaw()
		{
			return 0f;
		}

		/// <summary>
		/// The out direction is set to None so callers reading it after a false return see no
		/// direction.
		/// </summary>
		public override bool GetDirectionalDoubleTap( out int direction )
		{
			direction = (int)BaseInputManager.NavDirections.None;
			return false;
		}

		public override void SetInteractDelay( int frames )
		{
			//do nothing
		}

		public override bool GetInteractDown()
		{
			return false;
		}

		public override bool GetMenuNav( out int direction )
		{
			direction = (int)BaseInputManager.NavDirections.None;
			return false;
		}

		public override bool GetBackButtonDown()
		{
			return false;
		}

		public override bool GetStartButtonDown()
		{
			return false;
		}
	}
}
