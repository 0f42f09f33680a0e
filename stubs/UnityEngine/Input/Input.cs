// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the legacy input the scripts read, set by the host.
namespace UnityEngine
{
    public static partial class Input
    {
        internal static void BeginFrame()
        {
            NewFrame();
        }

        static partial void NewFrame();
    }
}
