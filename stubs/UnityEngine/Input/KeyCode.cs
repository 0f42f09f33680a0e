// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the key codes of the legacy input and the key
// names ("space", "left shift", "joystick button 7", ...) the string forms of Input.GetKey* take.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadMinus = 269, KeypadPlus = 270,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
        JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
        JoystickButton18, JoystickButton19
    }

    internal static class KeyNames
    {
        private static readonly Dictionary<string, KeyCode> _byName = Build();

        private static Dictionary<string, KeyCode> Build()
        {
            var names = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
            {
                ["backspace"] = KeyCode.Backspace, ["tab"] = KeyCode.Tab, ["return"] = KeyCode.Return,
                ["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["`"] = KeyCode.BackQuote,
                ["[-]"] = KeyCode.KeypadMinus, ["[+]"] = KeyCode.KeypadPlus,
                ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["right"] = KeyCode.RightArrow, ["left"] = KeyCode.LeftArrow,
                ["right shift"] = KeyCode.RightShift, ["left shift"] = KeyCode.LeftShift,
                ["right ctrl"] = KeyCode.RightControl, ["left ctrl"] = KeyCode.LeftControl,
                ["right alt"] = KeyCode.RightAlt, ["left alt"] = KeyCode.LeftAlt
            };
            for (var i = 0; i < 10; i++)
            {
                names[i.ToString()] = KeyCode.Alpha0 + i;
            }
            for (var i = 0; i < 26; i++)
            {
                names[((char)('a' + i)).ToString()] = KeyCode.A + i;
            }
            for (var i = 0; i < 3; i++)
            {
                names["mouse " + i] = KeyCode.Mouse0 + i;
            }
            for (var i = 0; i < 20; i++)
            {
                names["joystick button " + i] = KeyCode.JoystickButton0 + i;
            }
            return names;
        }

        internal static KeyCode Parse(string name)
        {
            if (name == null || !_byName.TryGetValue(name, out var key))
            {
                throw new ArgumentException($"Input Key named: {name} is unknown");
            }
            return key;
        }
    }
}
