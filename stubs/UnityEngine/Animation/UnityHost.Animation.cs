// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's part for animation.
namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Makes an AnimationClip of the given name lasting the given number of seconds, without events.</summary>
        public static AnimationClip MakeAnimationClip(string name, float length) => new AnimationClip(name, length);
    }
}
