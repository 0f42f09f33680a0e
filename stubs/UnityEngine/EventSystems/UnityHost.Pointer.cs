// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's pointer on UI objects. An event goes,
// as Unity's event system sends it, to the handlers on the nearest object up the target's hierarchy that has one.
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Moves the pointer off a UI object (OnPointerExit); false when nothing handled it.</summary>
        public static bool PointerExit(GameObject target) => SendPointer<IPointerExitHandler>(target, Pointer(target), (h, d) => h.OnPointerExit(d)) != null;

        /// <summary>Presses the pointer on a UI object (OnPointerDown); false when nothing handled it.</summary>
        public static bool PointerDown(GameObject target) => SendPointer<IPointerDownHandler>(target, Pointer(target), (h, d) => h.OnPointerDown(d)) != null;

        /// <summary>Releases the pointer over a UI object (OnPointerUp); false when nothing handled it.</summary>
        public static bool PointerUp(GameObject target) => SendPointer<IPointerUpHandler>(target, Pointer(target), (h, d) => h.OnPointerUp(d)) != null;

        /// <summary>Clicks a UI object: pointer down, up, then OnPointerClick (a Button invokes onClick); false when no click handler took it.</summary>
        public static bool Click(GameObject target)
        {
            PointerDown(target);
            PointerUp(target);
            return SendPointer<IPointerClickHandler>(target, Pointer(target), (h, d) => h.OnPointerClick(d)) != null;
        }

        /// <summary>Swipes from one screen position to another over the given frames, stepping the player loop: pointer down, begin drag, a drag each frame, end drag, up; false when nothing takes drags.</summary>
        public static bool Drag(GameObject target, Vector2 from, Vector2 to, int frames = 10)
        {
            var data = Pointer(target);
            data.position = from;
            SendPointer<IPointerDownHandler>(target, data, (h, d) => h.OnPointerDown(d));
            data.pointerDrag = SendPointer<IDragHandler>(target, data, null);
            if (data.pointerDrag != null)
            {
                SendPointer<IBeginDragHandler>(data.pointerDrag, data, (h, d) => h.OnBeginDrag(d));
                for (var i = 1; i <= frames; i++)
                {
                    data.position = Vector2.Lerp(from, to, (float)i / frames);
                    SendPointer<IDragHandler>(data.pointerDrag, data, (h, d) => h.OnDrag(d));
                    Step();
                }
                SendPointer<IEndDragHandler>(data.pointerDrag, data, (h, d) => h.OnEndDrag(d));
            }
            SendPointer<IPointerUpHandler>(target, data, (h, d) => h.OnPointerUp(d));
            return data.pointerDrag != null;
        }

        private static PointerEventData Pointer(GameObject target)
            => new PointerEventData(EventSystem.current) { pointerEnter = target, pointerCurrentRaycast = new RaycastResult { gameObject = target } };

        // Sends to the handlers of the nearest object up the hierarchy that has enabled ones (none sent when send is
        // null) and returns that object, or null.
        private static GameObject SendPointer<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> send) where T : class
        {
            if (target == null || !target.activeInHierarchy)
            {
                return null;
            }
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0)
                {
                    continue;
                }
                foreach (var handler in send == null ? Array.Empty<T>() : handlers)
                {
                    try
                    {
                        send(handler, data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        LoggedExceptions.Add(e);
                    }
                }
                return t.gameObject;
            }
            return null;
        }
    }
}
