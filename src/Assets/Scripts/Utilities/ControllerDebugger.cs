/*
 * Each frame, checks joystick buttons 0 to 9 by input name and logs each one pressed down that
 * frame.
 */
using UnityEngine;

public class ControllerDebugger : MonoBehaviour
{
    private void Update()
    {
        for (int i = 0; i < 10; i++)
        {
            string buttonKeyFormat = string.Format("joystick button {0}", i);
            if (Input.GetKeyDown(buttonKeyFormat))
            {
                Debug.LogFormat("BUTTON PRESSED: {0}", buttonKeyFormat);
            }
        }
    }
}
