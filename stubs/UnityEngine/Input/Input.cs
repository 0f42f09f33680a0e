// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the legacy input the scripts read, set by the host.
// The host's changes wait in a pending state that becomes the current frame's state at the start of each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _previousKeys = new HashSet<KeyCode>();
        private static readonly HashSet<string> _pendingButtons = new HashSet<string>();
        private static readonly HashSet<string> _buttons = new HashSet<string>();
        private static readonly HashSet<string> _previousButtons = new HashSet<string>();
        private static readonly Dictionary<string, float> _pendingAxes = new Dictionary<string, float>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly List<(int fingerId, Vector2 position)> _pendingTouches = new List<(int, Vector2)>();
        private static readonly List<(int fingerId, Vector2 position)> _liveTouches = new List<(int, Vector2)>();
        private static Touch[] _touches = new Touch[0];

        public static int touchCount => _touches.Length;

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return _touches[index];
        }

        /// <summary>
        /// An axis the host never set reads 0 in this stub. Unity instead throws an
        /// ArgumentException for an axis that is not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var value) ? value : 0f;

        /// <summary>
        /// This stub applies no smoothing, so GetAxisRaw always matches GetAxis. In Unity, GetAxis
        /// smooths key-driven axes and GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>
        /// An unknown button name gives false in this stub, whereas Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => _buttons.Contains(buttonName) && !_previousButtons.Contains(buttonName);

        public static bool GetKey(KeyCode key) => _keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key) && !_previousKeys.Contains(key);

        public static bool GetKeyDown(string name) => GetKeyDown(KeyNames.Parse(name));

        internal static void BeginFrame()
        {
            NewFrame();
        }

        private static void NewFrame()
        {
            Advance(_pendingKeys, _keys, _previousKeys);
            Advance(_pendingButtons, _buttons, _previousButtons);
            _axes.Clear();
            foreach (var axis in _pendingAxes)
            {
                _axes[axis.Key] = axis.Value;
            }
            AdvanceTouches();
            Gamepad.NewFrame();
        }

        private static void Advance<T>(HashSet<T> pending, HashSet<T> current, HashSet<T> previous)
        {
            previous.Clear();
            previous.UnionWith(current);
            current.Clear();
            current.UnionWith(pending);
        }

        // A finger keeps its place in the list: Began on its first frame, Moved or Stationary while held, Ended on
        // the frame after the host lifted it, and gone the frame after that.
        private static void AdvanceTouches()
        {
            var touches = new List<Touch>();
            var live = new List<(int, Vector2)>();
            foreach (var (fingerId, last) in _liveTouches)
            {
                var index = _pendingTouches.FindIndex(t => t.fingerId == fingerId);
                if (index < 0)
                {
                    touches.Add(new Touch(fingerId, last, Vector2.zero, TouchPhase.Ended));
                    continue;
                }
                var position = _pendingTouches[index].position;
                var delta = position - last;
                touches.Add(new Touch(fingerId, position, delta, delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved));
                live.Add((fingerId, position));
            }
            foreach (var (fingerId, position) in _pendingTouches.Where(p => _liveTouches.All(t => t.fingerId != p.fingerId)))
            {
                touches.Add(new Touch(fingerId, position, Vector2.zero, TouchPhase.Began));
                live.Add((fingerId, position));
            }
            _liveTouches.Clear();
            _liveTouches.AddRange(live);
            _touches = touches.ToArray();
        }

        internal static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                _pendingKeys.Add(key);
            }
            else
            {
                _pendingKeys.Remove(key);
            }
        }

        internal static void SetButton(string buttonName, bool pressed)
        {
            if (pressed)
            {
                _pendingButtons.Add(buttonName);
            }
            else
            {
                _pendingButtons.Remove(buttonName);
            }
        }

        internal static void SetAxis(string axisName, float value) => _pendingAxes[axisName] = value;

        internal static void SetTouch(int fingerId, Vector2 position)
        {
            var index = _pendingTouches.FindIndex(t => t.fingerId == fingerId);
            if (index < 0)
            {
                _pendingTouches.Add((fingerId, position));
            }
            else
            {
                _pendingTouches[index] = (fingerId, position);
            }
        }

        internal static void ReleaseTouch(int fingerId) => _pendingTouches.RemoveAll(t => t.fingerId == fingerId);

        internal static void ResetState()
        {
            _pendingKeys.Clear();
            _keys.Clear();
            _previousKeys.Clear();
            _pendingButtons.Clear();
            _buttons.Clear();
            _previousButtons.Clear();
            _pendingAxes.Clear();
            _axes.Clear();
            _pendingTouches.Clear();
            _liveTouches.Clear();
            _touches = new Touch[0];
            Gamepad.ResetState();
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        private readonly int _fingerId;
        private readonly Vector2 _position;
        private readonly Vector2 _deltaPosition;
        private readonly TouchPhase _phase;

        internal Touch(int fingerId, Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            _fingerId = fingerId;
            _position = position;
            _deltaPosition = deltaPosition;
            _phase = phase;
        }

        public Vector2 position => _position;

        public TouchPhase phase => _phase;

        public override string ToString() => $"Touch {_fingerId}: {_phase} at ({_position.x}, {_position.y}), moved ({_deltaPosition.x}, {_deltaPosition.y})";
    }
}
