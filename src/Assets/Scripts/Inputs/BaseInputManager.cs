/*
 * Defines what every input source must answer and shares a helper that turns two axis values into
 * discrete menu steps with hold-to-repeat. The helper keeps its state between calls, and its timer
 * advances by deltaTime on each held call, so calling it more than once per frame shortens the
 * repeat.
 */
using UnityEngine;

using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Inputs
{
	public abstract class BaseInputManager: MonoBehaviour
	{
		/// <summary>
		/// None is -1 so it can share int out-parameters with the 0 to 3 directions.
		/// </summary>
		public enum NavDirections
		{
			None = -1,
			Up = 0,
			Right = 1,
			Down = 2,
			Left = 3
		}

		public static bool InvertInputButtons
		{
			get; set;
		}

		[SerializeField]
		private float MENU_NAV_HOLD_THRESH = 0.2f;
		private float MENU_NAV_DEAD_ZONE = 0.1f;

		private int _previousDirection = (int)NavDirections.None;
		private float _menuNavHoldTimer = 0f;
		private int _mostRecentTrueFrame = -1;

		public abstract bool CheckForAnyInput();

		public abstract bool InvertXAxis { get; set; }
		public abstract float GetHorizontal();
		public abstract float GetHorizontalRaw();
		public abstract float GetVertical();
		public abstract float GetVerticalRaw();

		public abstract bool GetDirectionalDoubleTap( out int direction );
		public abstract void SetInteractDelay( int frames );
		public abstract bool GetInteractDown();
		public abstract bool GetMenuNav( out int direction );
		public abstract bool GetBackButtonDown();
		public abstract bool GetStartButtonDown();

		/// <summary>
		/// Returns true on the frame the direction changes, and for any further call in that same
		/// frame. While one direction is held the timer grows; once past MENU_NAV_HOLD_THRESH the
		/// direction is reported and stored as None, so the next held frame counts as a change.
		/// With 0.2 and 0.05 s frames, a held stick fires about every sixth frame.
		/// </summary>
		protected bool GetMenuNav( float horizontal, float vertical, out int direction )
		{
			int dir = (int)NavDirections.None;

			bool newValue = false;

			if ( horizontal.Abs() > MENU_NAV_DEAD_ZONE )
			{
				dir = horizontal > 0f ? (int)NavDirections.Right : (int)NavDirections.Left;
			}
			// Checked after horizontal, so a vertical value past the dead zone wins on diagonals.
			if ( vertical.Abs() > MENU_NAV_DEAD_ZONE )
			{
				dir = vertical > 0f ? (int)NavDirections.Up : (int)NavDirections.Down;
			}

			if ( dir != (int)NavDirections.None )
			{
				if ( _previousDirection != dir || _mostRecentTrueFrame == Time.frameCount )
				{
					newValue = true;
					_mostRecentTrueFrame = Time.frameCount;
				}
				else
				{
					_menuNavHoldTimer += Time.deltaTime;
					if ( _menuNavHoldTimer > MENU_NAV_HOLD_THRESH )
					{
						dir = (int)NavDirections.None;
						_menuNavHoldTimer = 0f;
					}
				}
			}
			else
			{
				_menuNavHoldTimer = 0f;
			}

			_previousDirection = dir;
			direction = dir;

			return newValue;
		}
	}
}
