// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Material, a shader and its property values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private static readonly int COLOR = Shader.PropertyToID("_Color");

        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> _textures = new Dictionary<int, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var pair in source._floats)
            {
                _floats[pair.Key] = pair.Value;
            }
            foreach (var pair in source._vectors)
            {
                _vectors[pair.Key] = pair.Value;
            }
            foreach (var pair in source._textures)
            {
                _textures[pair.Key] = pair.Value;
            }
        }

        public Shader shader { get; set; }

        public Color color
        {
            get => GetColor(COLOR);
            set => SetColor(COLOR, value);
        }

        public bool HasProperty(int nameID) => _floats.ContainsKey(nameID) || _vectors.ContainsKey(nameID) || _textures.ContainsKey(nameID);

        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));

        public void SetFloat(int nameID, float value) => _floats[nameID] = value;

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);

        public float GetFloat(int nameID) => _floats.TryGetValue(nameID, out var value) ? value : 0f;

        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));

        public void SetInt(int nameID, int value) => SetFloat(nameID, value);

        public void SetInt(string name, int value) => SetFloat(Shader.PropertyToID(name), value);

        public int GetInt(int nameID) => (int)GetFloat(nameID);

        public int GetInt(string name) => GetInt(Shader.PropertyToID(name));

        public void SetVector(int nameID, Vector4 value) => _vectors[nameID] = value;

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);

        public Vector4 GetVector(int nameID) => _vectors.TryGetValue(nameID, out var value) ? value : default;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));

        public void SetColor(int nameID, Color value) => SetVector(nameID, new Vector4(value.r, value.g, value.b, value.a));

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);

        public Color GetColor(int nameID)
        {
            if (!_vectors.TryGetValue(nameID, out var v))
            {
                return nameID == COLOR ? Color.white : default;
            }
            return new Color(v.x, v.y, v.z, v.w);
        }

        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));

        public void SetTexture(int nameID, Texture value) => _textures[nameID] = value;

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);

        public Texture GetTexture(int nameID) => _textures.TryGetValue(nameID, out var value) ? value : null;

        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
    }
}
