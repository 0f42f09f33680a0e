// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): what a ray or sphere cast hit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }

        public Vector3 normal { get; internal set; }

        public float distance { get; internal set; }

        public int triangleIndex { get; internal set; }
    }
}
