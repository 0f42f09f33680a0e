// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Shader, with the property id table and the
// global shader properties the scripts set (kept as values; all but the textures can be read back).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        private static readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private static readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();
        private static readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();
        private static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        private Shader(string name)
        {
            this.name = name;
        }

        /// <summary>The id of a property name: derived from the name, so an id kept across UnityHost.Reset stays valid.</summary>
        public static int PropertyToID(string name)
        {
            name = name ?? "";
            if (_ids.TryGetValue(name, out var id))
            {
                return id;
            }
            id = NameHash.Crc32(name);
            while (_names.TryGetValue(id, out var other) && other != name)
            {
                id++;
            }
            _ids[name] = id;
            _names[id] = name;
            return id;
        }

        /// <summary>
        /// Any non-empty name gives a shader here, made on the first request and reused after it,
        /// while Unity's Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (!_found.TryGetValue(name, out var shader))
            {
                shader = new Shader(name);
                _found[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(int nameID, float value) => _floats[nameID] = value;

        public static float GetGlobalFloat(int nameID) => _floats.TryGetValue(nameID, out var value) ? value : 0f;

        public static float GetGlobalFloat(string name) => GetGlobalFloat(PropertyToID(name));

        public static void SetGlobalInt(int nameID, int value) => SetGlobalFloat(nameID, value);

        public static void SetGlobalVector(int nameID, Vector4 value) => _vectors[nameID] = value;

        public static Vector4 GetGlobalVector(int nameID) => _vectors.TryGetValue(nameID, out var value) ? value : default;

        public static Vector4 GetGlobalVector(string name) => GetGlobalVector(PropertyToID(name));

        public static void SetGlobalColor(int nameID, Color value) => SetGlobalVector(nameID, new Vector4(value.r, value.g, value.b, value.a));

        public static Color GetGlobalColor(int nameID)
        {
            var v = GetGlobalVector(nameID);
            return new Color(v.x, v.y, v.z, v.w);
        }

        public static Color GetGlobalColor(string name) => GetGlobalColor(PropertyToID(name));

        public static void SetGlobalTexture(int nameID, Texture value) => _textures[nameID] = value;

        internal static void ResetState()
        {
            _ids.Clear();
            _names.Clear();
            _floats.Clear();
            _vectors.Clear();
            _textures.Clear();
            _found.Clear();
        }
    }
}
