// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the event system (the selected object), pointer
// event data and the pointer and drag handler interfaces that the host's pointer events reach.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();
        private GameObject _selected;

        public static EventSystem current => _systems.Count > 0 ? _systems[0] : null;

        /// <summary>
        /// In this stub, only the Selectable components on the old and new object hear of a change
        /// of selection. Unity sends OnDeselect and OnSelect through its event system to every
        /// IDeselectHandler and ISelectHandler on those objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (_selected == selected)
            {
                return;
            }
            var previous = _selected;
            _selected = selected;
            if (previous != null)
            {
                foreach (var selectable in previous.GetComponents<Selectable>())
                {
                    selectable.OnDeselected();
                }
            }
            if (selected != null)
            {
                foreach (var selectable in selected.GetComponents<Selectable>())
                {
                    selectable.OnSelected();
                }
            }
        }

        private void OnEnable() => _systems.Add(this);

        private void OnDisable() => _systems.Remove(this);

        internal static void ResetState() => _systems.Clear();
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }

        public GameObject pointerEnter { get; set; }

        public GameObject pointerDrag { get; set; }

        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
