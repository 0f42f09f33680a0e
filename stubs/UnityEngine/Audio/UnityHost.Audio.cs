// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's part for audio.
namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Makes an AudioClip of the given name lasting the given number of seconds.</summary>
        public static AudioClip MakeAudioClip(string name, float lengthSeconds) => new AudioClip(name, lengthSeconds);

        /// <summary>The clips of the one-shots the source is playing now, oldest first: what would be heard from it.</summary>
        public static AudioClip[] PlayingOneShots(AudioSource source) => source.PlayingOneShots();
    }
}
