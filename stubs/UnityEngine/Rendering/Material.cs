// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Material, a shader and its property values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, Vector4> _vectors = new Dictionary<int, Vector4>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Shader shader { get; set; }

        public void SetVector(int nameID, Vector4 value) => _vectors[nameID] = value;

        public Vector4 GetVector(int nameID) => _vectors.TryGetValue(nameID, out var value) ? value : default;

        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
    }
}
