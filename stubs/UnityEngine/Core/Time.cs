// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): game time, advanced by the host's player loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float time { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static int frameCount { get; internal set; }

        internal static void Advance(float delta)
        {
            unscaledDeltaTime = delta;
            deltaTime = delta * timeScale;
            unscaledTime += delta;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
        }
    }
}
