/*
 * Saves a screenshot to Assets/Screenshots when either screenshot button is pressed. The name is
 * the configured file name plus an optional second-precision timestamp. ExecuteAlways lets Update
 * run in edit mode as well as in play mode.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    [ExecuteAlways]
    public class ScreenShotUtility : MonoBehaviour
    {
        const string FOLDER_PATH = "Assets/Screenshots/";
        const string FILE_EXTENTION = ".png";

        [SerializeField] private string _fileName = "screenshot";
        [SerializeField] private bool _appendTime = true;
        [SerializeField] private int _superSize = 8;

        void Update()
        {
            if (Input.GetButtonDown("Screenshot_Controller") || Input.GetButtonDown("Screenshot_Keyboard"))
            {
                TakeScreenShot();
            }
        }

        private void TakeScreenShot()
        {
            var appendString = _appendTime ? "_" + System.DateTime.Now.ToString("yyyyMMdd_HHmmss") : "";
            // The super size factor multiplies the resolution, so with the default of 8 a 1920 by
            // 1080 view is saved at 15360 by 8640.
            ScreenCapture.CaptureScreenshot($"{FOLDER_PATH}{_fileName}{appendString}{FILE_EXTENTION}", _superSize);
        }
    }
}
