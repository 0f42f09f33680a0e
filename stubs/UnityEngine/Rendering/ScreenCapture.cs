// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): ScreenCapture. Nothing is drawn in the
// stand-in, so there is no image to save: a capture request writes nothing.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
        }
    }
}
