/*
 * Reads gamepad input two ways: ControllerInputManager through the legacy Input axes and buttons
 * named below, and ControllerInputManagerNew through the Input System's current Gamepad. Both turn
 * axis values into -1, 0 or 1 raw steps using a dead zone, and feed those steps into the shared
 * menu navigation helper. An interact delay set by SetInteractDelay is counted down once per
 * Update and blocks both interact and back until it reaches zero. When InvertInputButtons is set,
 * interact and back trade places, and the legacy path reads the second stick from its swap axes.
 */
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Inputs
{
	public class ControllerInputManager: BaseInputManager
	{
		private const string _horizontalAxis	= "Horizontal_Controller";
		private const string _verticalAxis		= "Vertical_Controller";

		private const string _horizontalAxis2	= "Horizontal2_Controller";
		private const string _verticalAxis2		= "Vertical2_Controller";

		private const string _startButton		= "Start_Controller";
		private const string _interactButton	= "Interact_Controller";
		private const string _backButton		= "Back_Controller";

		/// <summary>
		/// These swap names are read instead of the plain ones whenever InvertInputButtons is true.
		/// </summary>
		private const string _interactButtonSwap	= "Interact_Controller_Swap";
		private const string _backButtonSwap		= "Back_Controller_Swap";

		private const string _horizontalAxis2Swap	= "Horizontal2_Controller_Swap";
		private const string _verticalAxis2Swap		= "Vertical2_Controller_Swap";

		/// <summary>
		/// Magnitude a processed axis must exceed before the raw getters report a full step.
		/// </summary>
		[SerializeField]
		private float _rawAxisControllerDeadzone = 0.2f;

		private int _interactDelayFrames;
		private int _previousDoubleTapDirection = -1;

		protected int InteractDelayFrames
		{
			get => _interactDelayFrames;
			set => _interactDelayFrames = value;
		}

		public override void SetInteractDelay( int frames )
		{
			_interactDelayFrames = frames;
		}

		/// <summary>
		/// Counts down one per frame, so SetInteractDelay(3) blocks interact and back for three
		/// Updates.
		/// </summary>
		private void Update()
		{
			if ( _interactDelayFrames > 0 )
			{
				_interactDelayFrames--;
			}
		}

		public override bool GetInteractDown()
		{
			if ( _interactDelayFrames > 0 )
			{
				return false;
			}
			else
			{
				return BaseInputManager.InvertInputButtons ? Input.GetButtonDown( _interactButtonSwap ) : Input.GetButtonDown( _interactButton );
			}
		}

		/// <summary>
		/// Passes the -1, 0 or 1 raw values, so the helper's 0.1 dead zone only ever sees full
		/// steps and the 0.2 dead zone here is the one that applies.
		/// </summary>
		public override bool GetMenuNav( out int direction )
		{
			//NOTE: I don't care about getting raw values, I just want to use a deadzone (I guess)
			var horizontalRaw = GetHorizontalRaw();
			var verticalRaw = GetVerticalRaw();

			return GetMenuNav( horizontalRaw, verticalRaw, out direction );
		}

		public override bool GetBackButtonDown()
		{
			if ( _interactDelayFrames > 0 )
			{
				return false;
			}
			else
			{
				return BaseInputManager.InvertInputButtons ? Input.GetButtonDown( _backButtonSwap ) : Input.GetButtonDown( _backButton );
			}
		}

		public override bool GetStartButtonDown()
		{
			return Input.GetButtonDown( _startButton );
		}

		/// <summary>
		/// Checks the unswapped button names only. The raw axes are -1, 0 or 1, so the 0.1 tests
		/// pass for any step.
		/// </summary>
		public override bool CheckForAnyInput()
		{
			if ( Input.GetButtonDown( _startButton )
				|| Input.GetButtonDown( _backButton )
				|| Input.GetButtonDown( _interactButton ) )
			{
				return true;
			}

			var horizontalRaw = GetHorizontalRaw();
			if ( horizontalRaw.Abs() > 0.1f )
			{
				return true;
			}

			var verticalRaw = GetVerticalRaw();
			if ( verticalRaw.Abs() > 0.1f )
			{
				return true;
			}

			return false;
		}

		public override bool InvertXAxis { get; set; }
		/// <summary>
		/// Uses whichever of the two sticks is pushed further; a tie keeps the first stick.
		/// </summary>
		public override float GetHorizontal()
		{
			float horDir1 = Input.GetAxis( _horizontalAxis );
			float horDir2 = BaseInputManager.InvertInputButtons ? Input.GetAxis( _horizontalAxis2Swap ) : Input.GetAxis( _horizontalAxis2 );

			if ( horDir2.Abs() > horDir1.Abs() )
			{
				horDir1 = horDir2;
			}

			return horDir1;
		}
		public override float GetVertical()
		{
			float verDir1 = Input.GetAxis( _verticalAxis );
			float verDir2 = BaseInputManager.InvertInputButtons ? Input.GetAxis( _verticalAxis2Swap ) : Input.GetAxis( _verticalAxis2 );

			if ( verDir2.Abs() > verDir1.Abs() )
			{
				verDir1 = verDir2;
			}

			return verDir1;
		}
		/// <summary>
		/// With the 0.2 dead zone, an axis of 0.35 becomes 1 and -0.15 becomes 0.
		/// </summary>
		public override float GetHorizontalRaw()
		{
			float hor = GetHorizontal();
			if ( hor.Abs() > _rawAxisControllerDeadzone )
			{
				return hor > 0f ? 1f : -1f;
			}
			else
			{
				return 0f;
			}
		}
		public override float GetVerticalRaw()
		{
			float ver = GetVertical();
			if ( ver.Abs() > _rawAxisControllerDeadzone )
			{
				return ver > 0f ? 1f : -1f;
			}
			else
			{
				return 0f;
			}
		}

		/// <summary>
		/// Double taps need the back button pressed this frame, so the interact delay blocks them
		/// too.
		/// </summary>
		private bool DoubleTapModifierButton()
		{
			return GetBackButtonDown();
		}

		/// <summary>
		/// Unlike GetMenuNav, horizontal wins over vertical here. A direction is reported only when
		/// the previous one was None; a frame without the back press or without a direction resets
		/// it, so the next press with a held direction fires again.
		/// </summary>
		public override bool GetDirectionalDoubleTap( out int direction )
		{
			direction = (int)NavDirections.None;

			if ( DoubleTapModifierButton() )
			{
				var hor = GetHorizontalRaw();
				var ver = GetVerticalRaw();

				var horAbs = hor.Abs();
				var verAbs = ver.Abs();
				int dir = (int)NavDirections.None;

				if ( horAbs > 0f )
				{
					dir = hor > 0f ? (int)NavDirections.Right : (int)NavDirections.Left;
				}
				else if ( verAbs > 0f )
				{
					dir = ver > 0f ? (int)NavDirections.Up : (int)NavDirections.Down;
				}

				if ( _previousDoubleTapDirection == (int)NavDirections.None && dir != (int)NavDirections.None )
				{
					_previousDoubleTapDirection = dir;
					direction = dir;
					return true;
				}
				else if ( dir == (int)NavDirections.None )
				{
					_previousDoubleTapDirection = (int)NavDirections.None;
				}
			}
			else
			{
				_previousDoubleTapDirection = (int)NavDirections.None;
			}

			return false;
		}
	}

	/// <summary>
	/// Ignores the legacy axes and reads only the current Gamepad, with every getter returning zero
	/// or false when none is connected. Inherits raw conversion, menu navigation and double tap,
	/// which now go through the overrides below.
	/// </summary>
	public class ControllerInputManagerNew: ControllerInputManager
	{
		bool _invertXAxis;

		public override bool InvertXAxis
		{
			get => _invertXAxis;
			set => _invertXAxis = value;
		}

		/// <summary>
		/// Picks the largest magnitude among left stick, right stick and d-pad, preferring left
		/// then right on ties. Example: left 0.3, right -0.6, d-pad 0 gives -0.6.
		/// </summary>
		public override float GetHorizontal()
		{
			if ( UnityEngine.InputSystem.Gamepad.current == null )
			{
				return 0f;
			}

			float leftStickX = UnityEngine.InputSystem.Gamepad.current.leftStick.x.ReadValue();
			float rightStickX = UnityEngine.InputSystem.Gamepad.current.rightStick.x.ReadValue();
			float dpadX = UnityEngine.InputSystem.Gamepad.current.dpad.x.ReadValue();

			return leftStickX.Abs() >= rightStickX.Abs() && leftStickX.Abs() >= dpadX.Abs() ? leftStickX :
				rightStickX.Abs() >= dpadX.Abs() ? rightStickX : dpadX;
		}

		public override float GetVertical()
		{
			if ( UnityEngine.InputSystem.Gamepad.current == null )
			{
				return 0f;
			}

			float leftStickY = UnityEngine.InputSystem.Gamepad.current.leftStick.y.ReadValue();
			float rightStickY = UnityEngine.InputSystem.Gamepad.current.rightStick.y.ReadValue();
			float dpadY = UnityEngine.InputSystem.Gamepad.current.dpad.y.ReadValue();

			return leftStickY.Abs() >= rightStickY.Abs() && leftStickY.Abs() >= dpadY.Abs() ? leftStickY :
				rightStickY.Abs() >= dpadY.Abs() ? rightStickY : dpadY;
		}

		/// <summary>
		/// South is interact and east is back; InvertInputButtons swaps them, mirroring
		/// GetBackButtonDown.
		/// </summary>
		public override bool GetInteractDown()
		{
			if ( UnityEngine.InputSystem.Gamepad.current == null )
			{
				return false;
			}

			if ( InteractDelayFrames > 0 )
			{
				return false;
			}
			else
			{
				return BaseInputManager.InvertInputButtons ? UnityEngine.InputSystem.Gamepad.current.buttonEast.wasPressedThisFrame :
					UnityEngine.InputSystem.Gamepad.current.buttonSouth.wasPressedThisFrame;

			}
		}

		public override bool GetBackButtonDown()
		{
			if ( UnityEngine.InputSystem.Gamepad.current == null )
			{
				return false;
			}

			if ( InteractDelayFrames > 0 )
			{
				return false;
			}
			else
			{
				return BaseInputManager.InvertInputButtons ? UnityEngine.InputSystem.Gamepad.current.buttonSouth.wasPressedThisFrame :
					UnityEngine.InputSystem.Gamepad.current.buttonEast.wasPressedThisFrame;
			}
		}

		/// <summary>
		/// Also accepts the legacy joystick button 7, but only while a Gamepad is current.
		/// </summary>
		public override bool GetStartButtonDown()
		{
			if ( UnityEngine.InputSystem.Gamepad.current == null )
			{
				return false;
			}
			else
			{
				return Input.GetKeyDown( KeyCode.JoystickButton7 ) ||
					UnityEngine.InputSystem.Gamepad.current.startButton.wasPressedThisFrame;
			}
		}

		/// <summary>
		/// Both face buttons are checked, so the swap setting does not change what counts as input.
		/// </summary>
		public override bool CheckForAnyInput()
		{
			if ( UnityEngine.InputSystem.Gamepad.current == null )
			{
				return false;
			}

			if ( UnityEngine.InputSystem.Gamepad.current.startButton.wasPressedThisFrame ||
				UnityEngine.InputSystem.Gamepad.current.buttonEast.wasPressedThisFrame ||
				UnityEngine.InputSystem.Gamepad.current.buttonSouth.wasPressedThisFrame )
			{
				return true;
			}

			var horizontalRaw = GetHorizontalRaw();
			if ( horizontalRaw.Abs() > 0.1f )
			{
				return true;
			}

			var verticalRaw = GetVerticalRaw();
			if ( verticalRaw.Abs() > 0.1f )
			{
				return true;
			}

			return false;
		}
	}
}
