// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): ScrollRect, a content rect dragged inside a
// viewport, kept within it (clamped movement), gliding on with decaying velocity after a drag.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Only drag input is handled: unlike Unity's ScrollRect, this stub takes no scroll-wheel
    /// events and has no vertical normalized position or scrollbars.
    /// </summary>
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector2 _contentStart;
        private Vector2? _lastPosition;

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public float horizontalNormalizedPosition
        {
            get => NormalizedPosition(0);
            set => SetNormalizedPosition(value, 0);
        }

        private RectTransform View => m_Viewport != null ? m_Viewport : transform as RectTransform;

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here, and the raw screen delta later moves the
            // content; Unity's ScrollRect ignores buttons other than the left and converts the
            // pointer into the view's local space first.
            if (m_Content == null)
            {
                return;
            }
            _dragging = true;
            _pointerStart = eventData.position;
            _contentStart = m_Content.anchoredPosition;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_dragging)
            {
                MoveContent(_contentStart + eventData.position - _pointerStart);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        private void LateUpdate()
        {
            if (m_Content == null)
            {
                return;
            }
            var dt = Time.unscaledDeltaTime;
            var position = m_Content.anchoredPosition;
            if (_dragging && m_Inertia && _lastPosition.HasValue && dt > 0f)
            {
                velocity = Vector2.Lerp(velocity, (position - _lastPosition.Value) / dt, dt * 10f);
            }
            else if (!_dragging && m_Inertia && velocity != Vector2.zero)
            {
                var decay = MathF.Pow(m_DecelerationRate, dt);
                var glide = new Vector2(Slowed(velocity.x, decay), Slowed(velocity.y, decay));
                var wanted = position + glide * dt;
                var reached = MoveContent(wanted);
                velocity = new Vector2(Math.Abs(reached.x - wanted.x) < 0.01f ? glide.x : 0f, Math.Abs(reached.y - wanted.y) < 0.01f ? glide.y : 0f);
            }
            else if (!m_Inertia)
            {
                velocity = Vector2.zero;
            }
            if (_lastPosition.HasValue && m_Content.anchoredPosition != _lastPosition.Value)
            {
                m_OnValueChanged.Invoke(new Vector2(NormalizedPosition(0), NormalizedPosition(1)));
            }
            _lastPosition = m_Content.anchoredPosition;
        }

        // Moves the content along the enabled axes, kept covering the view where it is the larger; returns where it got.
        private Vector2 MoveContent(Vector2 wanted)
        {
            var current = m_Content.anchoredPosition;
            var center = ContentCenter();
            var contentSize = SizeOf(m_Content);
            var viewSize = SizeOf(View);
            var x = Allowed(m_Horizontal, current.x, wanted.x, center.x, contentSize.x, viewSize.x);
            var y = Allowed(m_Vertical, current.y, wanted.y, center.y, contentSize.y, viewSize.y);
            m_Content.anchoredPosition = new Vector2(x, y);
            return m_Content.anchoredPosition;
        }

        private static float Allowed(bool enabled, float current, float wanted, float center, float contentSize, float viewSize)
        {
            if (!enabled || contentSize <= viewSize)
            {
                return current;
            }
            var slack = (contentSize - viewSize) * 0.5f;
            return current + Math.Clamp(center + wanted - current, -slack, slack) - center;
        }

        // 0 with the content's start at the view's start, 1 with its end at the view's end.
        private float NormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0f;
            }
            var center = Axis(ContentCenter(), axis);
            var contentSize = Axis(SizeOf(m_Content), axis);
            var viewSize = Axis(SizeOf(View), axis);
            if (contentSize <= viewSize)
            {
                return center - contentSize * 0.5f < -viewSize * 0.5f ? 1f : 0f;
            }
            return 0.5f - center / (contentSize - viewSize);
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            var offset = (0.5f - value) * (Axis(SizeOf(m_Content), axis) - Axis(SizeOf(View), axis)) - Axis(ContentCenter(), axis);
            if (Math.Abs(offset) > 0.01f)
            {
                var position = m_Content.anchoredPosition;
                MoveContent(axis == 0 ? new Vector2(position.x + offset, position.y) : new Vector2(position.x, position.y + offset));
                velocity = axis == 0 ? new Vector2(0f, velocity.y) : new Vector2(velocity.x, 0f);
            }
        }

        private Vector2 ContentCenter() => View.InverseTransformPoint(m_Content.position);

        private static float Slowed(float speed, float decay) => Math.Abs(speed * decay) < 1f ? 0f : speed * decay;

        private static float Axis(Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        // sizeDelta plus the anchors' share of the parent's size.
        private static Vector2 SizeOf(RectTransform rect)
        {
            var parentSize = rect.parent is RectTransform parent ? SizeOf(parent) : Vector2.zero;
            return rect.sizeDelta + new Vector2((rect.anchorMax.x - rect.anchorMin.x) * parentSize.x, (rect.anchorMax.y - rect.anchorMin.y) * parentSize.y);
        }
    }
}
