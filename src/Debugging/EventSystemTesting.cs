/*
 * Each frame builds one line per active touch and writes them as one log message; the message is
 * empty when nothing is touching.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemTesting : MonoBehaviour
{
    [SerializeField]
    private EventSystem _system;

    [SerializeField]
    private TextMeshProUGUI _textDisplay;

    private void Update()
    {
        TestEventSystem(_system);
    }

    private void TestEventSystem(EventSystem eventSystem)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            stringBuilder.AppendLine(touch.ToString());
        }
        // Debug.Log takes the builder and logs its ToString text.
        Debug.Log(stringBuilder);
    }
}
