/*
 * Acts as a single BaseInputManager that forwards every query to whichever of its keyboard,
 * controller or touch managers is active. Each Update it asks the inactive keyboard, then
 * controller, manager whether it saw input and switches to the first that did, so the style
 * follows the device last used; touch is only reached as the starting style. SetInputStyle
 * publishes each change through the static ActiveInputStyle and OnInputStyleUpdated. While input
 * is disabled the hub forwards to a DeadInputManager and stops switching.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Inputs
{
	public class InputManagerHub : BaseInputManager
	{
		public enum InputStyles
		{
			Keyboard,
			Controller,
			Touch
		}

		/// <summary>
		/// Static, so listeners subscribe without a hub reference; it fires after the new manager
		/// is active.
		/// </summary>
		public static System.Action<InputStyles> OnInputStyleUpdated;
		public static InputStyles ActiveInputStyle{ get =>_activeInputStyle; }

		[SerializeField]
		private InputStyles _startingInputStyle;
		[SerializeField]
		private BaseInputManager _controller;
		[SerializeField]
		private BaseInputManager _keyboard;
		[SerializeField]
		private BaseInputManager _touch;

		private InputStyles _currentStyle;
		BaseInputManager _activeInputManager;
		DeadInputManager _deadInputManager;

		private bool _inputEnabled = true;

		static InputStyles _activeInputStyle;

		private void Awake()
		{
			SetInputStyle( _startingInputStyle );
		}

		private void Update()
		{
			if ( !_inputEnabled )
			{
				return;
			}

			if ( _currentStyle != InputStyles.Keyboard )
			{
				// Keyboard wins when both devices report input in the same frame, since the return
				// skips the controller check.
				if ( _keyboard.CheckForAnyInput() )
				{
					SetInputStyle( InputStyles.Keyboard );
					return;
				}
			}

			if ( _currentStyle != InputStyles.Controller )
			{
				if ( _controller.CheckForAnyInput() )
				{
					SetInputStyle( InputStyles.Controller );
					return;
				}
			}
		}

		/// <summary>
		/// Passing false routes everything to a lazily added DeadInputManager; passing true
		/// reapplies the current style, which also resets the cursor and raises
		/// OnInputStyleUpdated.
		/// </summary>
		public void DisableAllInput( bool isEnabled )
		{
			_inputEnabled = isEnabled;
			if ( _inputEnabled )
			{
				SetInputStyle( _currentStyle );
			}
			else
			{
				if ( _deadInputManager == null )
				{
					_deadInputManager = gameObject.AddComponent<DeadInputManager>();
				}
				_activeInputManager = _deadInputManager;
			}
		}

		private void SetInputStyle( InputStyles style )
		{
			_startingInputStyle = style;
			_currentStyle = style;
			_activeInputStyle = style;

			switch ( style )
			{
				case InputStyles.Keyboard:
					_activeInputManager = _keyboard;
					LockCursor();
					break;
				case InputStyles.Controller:
					_activeInputManager = _controller;
					LockCursor();
					break;
				case InputStyles.Touch:
					// Touch only unlocks the cursor; visibility stays as the last lock left it.
					Cursor.lockState = CursorLockMode.None;
					_activeInputManager = _touch;
					break;
			}

			// Enables the chosen component so its own Update, such as the controller's delay
			// countdown, runs.
			_activeInputManager.enabled = true;

			OnInputStyleUpdated?.Invoke( style );
		}

		private void LockCursor()
		{
			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
		}

		public override bool CheckForAnyInput()
		{
			return _activeInputManager.CheckForAnyInput();
		}

		public override bool InvertXAxis
		{
			get => _activeInputManager.InvertXAxis;
			set => _activeInputManager.InvertXAxis = value;
		}
		public override float GetHorizontal()
		{
			return _activeInputManager.GetHorizontal();
		}
		public override float GetHorizontalRaw()
		{
			return _activeInputManager.GetHorizontalRaw();
		}
		public override float GetVertical()
		{
			return _activeInputManager.GetVertical();
		}
		public override float GetVerticalRaw()
		{
			return _activeInputManager.GetVerticalRaw();
		}

		public override bool GetDirectionalDoubleTap( out int direction )
		{
			return _activeInputManager.GetDirectionalDoubleTap( out direction );
		}

		public override void SetInteractDelay( int frames )
		{
			_activeInputManager.SetInteractDelay( frames );
		}

		public override bool GetInteractDown()
		{
			return _activeInputManager.GetInteractDown();
		}

		public override bool GetMenuNav( out int direction )
		{
			return _activeInputManager.GetMenuNav(out direction);
		}

		public override bool GetBackButtonDown()
		{
			return _activeInputManager.GetBackButtonDown();
		}

		public override bool GetStartButtonDown()
		{
			return _activeInputManager.GetStartButtonDown();
		}
	}
}
