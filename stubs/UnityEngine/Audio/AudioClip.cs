// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): AudioClip, a sound asset known by its name and length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float _length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            _length = length < 0f ? 0f : length;
        }

        public float length => _length;
    }
}
