// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): ScreenCapture. Nothing is drawn in the
// stand-in, so there is no image to save: a capture request writes nothing and is kept for the host to read.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class ScreenCapture
    {
        internal static readonly List<string> Requests = new List<string>();

        public static void CaptureScreenshot(string filename, int superSize)
        {
            Requests.Add(filename);
        }
    }
}
