// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Animator, kept as its parameters (by name hash)
// and layer weights; no state machine runs, so a trigger (a bool parameter) stays set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _integers = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();

        public static int StringToHash(string name) => NameHash.Crc32(name);

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

        public void SetFloat(int id, float value) => _floats[id] = value;

        public float GetFloat(string name) => GetFloat(StringToHash(name));

        public float GetFloat(int id) => _floats.TryGetValue(id, out var value) ? value : 0f;

        /// <summary>
        /// Only the id overload of SetInteger exists here; Unity also takes a parameter name.
        /// </summary>
        public void SetInteger(int id, int value) => _integers[id] = value;

        public int GetInteger(string name) => GetInteger(StringToHash(name));

        public int GetInteger(int id) => _integers.TryGetValue(id, out var value) ? value : 0;

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);

        public void SetBool(int id, bool value) => _bools[id] = value;

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => _bools.TryGetValue(id, out var value) && value;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        /// <summary>
        /// Unity clears a trigger once a transition consumes it. With no transitions here, GetBool
        /// on the same id keeps reading true until SetBool sets it false.
        /// </summary>
        public void SetTrigger(int id) => _bools[id] = true;

        public void SetLayerWeight(int layerIndex, float weight) => _layerWeights[layerIndex] = weight;

        public float GetLayerWeight(int layerIndex) => _layerWeights.TryGetValue(layerIndex, out var weight) ? weight : layerIndex == 0 ? 1f : 0f;
    }

    // The CRC-32 of a name's UTF-8 bytes, used for stable name hashes.
    internal static class NameHash
    {
        private static readonly uint[] _table = BuildTable();

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                var c = i;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        internal static int Crc32(string name)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = _table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }
    }
}
