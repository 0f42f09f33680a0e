/*
 * Writes a short report into the text field for each pointer enter, begin drag, drag and end drag
 * event on this UI element. Start also subscribes OnScrollUpdated to the scroll rect's value
 * changes, and that handler has no body.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewTesting : MonoBehaviour, IPointerEnterHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private TextMeshProUGUI _textDisplay;

    private void Start()
    {
        _scrollRect.onValueChanged.AddListener(OnScrollUpdated);
    }

    void OnScrollUpdated(Vector2 change)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        RunEvent(eventData, "POINTER ENTER");
    }

    public void OnDrag(PointerEventData eventData)
    {
        RunEvent(eventData, "ON DRAG");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        RunEvent(eventData, "BEGIN DRAG");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        RunEvent(eventData, "DRAG END");
    }

    /// <summary>
    /// Each event replaces the whole text, so only the latest report shows. The name line is always
    /// present. The entered object, dragged object and raycast hit lines appear only when each is
    /// set.
    /// </summary>
    void RunEvent(PointerEventData eventData, string eventName)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendLine(eventName);
        if (eventData.pointerEnter != null)
        {
            stringBuilder.AppendLine(string.Format("POINTER_ENTER: {0}", eventData.pointerEnter.name));
        }
        if (eventData.pointerDrag != null)
        {
            stringBuilder.AppendLine(string.Format("POINTER_DRAG: {0}", eventData.pointerDrag.name));
        }
        if (eventData.pointerCurrentRaycast.gameObject != null)
        {
            stringBuilder.AppendLine(string.Format("CURRENT_CAST: {0}", eventData.pointerCurrentRaycast.gameObject.name));
        }
        _textDisplay.text = stringBuilder.ToString();
    }
}
