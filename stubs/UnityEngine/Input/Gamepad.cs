// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the Input System's gamepad, present only when the
// host connects one; its controls hold what the host set, taken over at the start of each frame.
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public class Gamepad
    {
        private readonly List<AxisControl> _controls = new List<AxisControl>();

        internal Gamepad()
        {
            leftStick = new StickControl(_controls);
            rightStick = new StickControl(_controls);
            dpad = new DpadControl(_controls);
            buttonSouth = new ButtonControl(_controls);
            buttonEast = new ButtonControl(_controls);
            startButton = new ButtonControl(_controls);
        }

        public static Gamepad current { get; private set; }

        public StickControl leftStick { get; }

        public StickControl rightStick { get; }

        public DpadControl dpad { get; }

        public ButtonControl buttonSouth { get; }

        public ButtonControl buttonEast { get; }

        public ButtonControl startButton { get; }

        internal static Gamepad Connect()
        {
            current = new Gamepad();
            return current;
        }

        internal static void NewFrame()
        {
            if (current != null)
            {
                foreach (var control in current._controls)
                {
                    control.Advance();
                }
            }
        }

        internal static void ResetState() => current = null;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl
    {
        private float _value;

        internal AxisControl(List<AxisControl> device)
        {
            device.Add(this);
        }

        internal float Pending { get; set; }

        internal float Previous { get; private set; }

        internal void Advance()
        {
            Previous = _value;
            _value = Pending;
        }

        public float ReadValue() => _value;
    }

    public class ButtonControl : AxisControl
    {
        private const float PRESS_POINT = 0.5f;

        internal ButtonControl(List<AxisControl> device) : base(device)
        {
        }

        public bool isPressed => ReadValue() >= PRESS_POINT;

        public bool wasPressedThisFrame => isPressed && Previous < PRESS_POINT;
    }

    public class Vector2Control
    {
        internal Vector2Control(List<AxisControl> device)
        {
            x = new AxisControl(device);
            y = new AxisControl(device);
        }

        public AxisControl x { get; }

        public AxisControl y { get; }

        internal virtual void Set(Vector2 value)
        {
            x.Pending = value.x;
            y.Pending = value.y;
        }
    }

    public class StickControl : Vector2Control
    {
        internal StickControl(List<AxisControl> device) : base(device)
        {
        }

        /// <summary>
        /// This stub only clamps a stick value longer than 1 to the unit circle. Unity's gamepad
        /// sticks also apply a default deadzone, so there small tilts read as zero and near-full
        /// tilts as full.
        /// </summary>
        internal override void Set(Vector2 value) => base.Set(value.sqrMagnitude > 1f ? value.normalized : value);
    }

    public class DpadControl : Vector2Control
    {
        internal DpadControl(List<AxisControl> device) : base(device)
        {
        }

        internal override void Set(Vector2 value) => base.Set(new Vector2(System.Math.Sign(value.x), System.Math.Sign(value.y)));
    }
}
