// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's part for audio.
namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Makes an AudioClip of the given name lasting the given number of seconds.</summary>
        public static AudioClip MakeAudioClip(string name, float lengthSeconds) => new AudioClip(name, lengthSeconds);
    }
}
