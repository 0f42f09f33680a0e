// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the screen's size (fixed at 1920 by 1080) and the
// cursor state the game sets.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Unity reports the actual window size instead.
        /// </summary>
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }

        public static bool visible { get; set; } = true;

        internal static void ResetState()
        {
            lockState = CursorLockMode.None;
            visible = true;
        }
    }
}
