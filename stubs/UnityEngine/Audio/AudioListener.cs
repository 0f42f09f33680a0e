// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): AudioListener, the ears of the scene, and the
// global listener volume.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
        private static float _volume = 1f;

        public static float volume
        {
            get => _volume;
            set => _volume = value < 0f ? 0f : value;
        }

        internal static void ResetState()
        {
            _volume = 1f;
        }
    }
}
