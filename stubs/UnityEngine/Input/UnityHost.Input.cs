// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's part for input devices. What the host
// sets takes effect at the start of the next frame and is held until changed or released.
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Sets the value a named input axis (e.g. "Horizontal", "Mouse X") reports.</summary>
        public static void SetAxis(string axisName, float value) => Input.SetAxis(axisName, value);

        /// <summary>Holds a key down.</summary>
        public static void PressKey(KeyCode key) => Input.SetKey(key, true);

        /// <summary>Releases a key.</summary>
        public static void ReleaseKey(KeyCode key) => Input.SetKey(key, false);

        /// <summary>Holds a named input button (e.g. "Submit") down.</summary>
        public static void PressButton(string buttonName) => Input.SetButton(buttonName, true);

        /// <summary>Releases a named input button.</summary>
        public static void ReleaseButton(string buttonName) => Input.SetButton(buttonName, false);

        /// <summary>Puts a finger on the touch screen at a screen position, or moves it there.</summary>
        public static void SetTouch(int fingerId, Vector2 position) => Input.SetTouch(fingerId, position);

        /// <summary>Lifts a finger off the touch screen.</summary>
        public static void ReleaseTouch(int fingerId) => Input.ReleaseTouch(fingerId);

        /// <summary>Connects a gamepad, which becomes Gamepad.current, and returns it.</summary>
        public static Gamepad ConnectGamepad() => Gamepad.Connect();

        /// <summary>Sets a gamepad stick or the dpad (e.g. UnityHost.SetGamepadStick(pad.leftStick, Vector2.up)).</summary>
        public static void SetGamepadStick(Vector2Control stick, Vector2 value) => stick.Set(value);

        /// <summary>Holds a gamepad button (e.g. pad.buttonSouth) down.</summary>
        public static void PressGamepadButton(ButtonControl button) => button.Pending = 1f;

        /// <summary>Releases a gamepad button.</summary>
        public static void ReleaseGamepadButton(ButtonControl button) => button.Pending = 0f;
    }
}
