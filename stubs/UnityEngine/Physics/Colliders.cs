// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): colliders (box, sphere, capsule, mesh), their
// inspector state, their world bounds and the world shape the physics queries test.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Collider, this class has no Raycast, ClosestPoint or attachedRigidbody.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        /// <summary>The world-space box around the collider; empty when the collider is disabled or its object inactive.</summary>
        public Bounds bounds => IsLive && TryGetShape(out var shape) ? shape.WorldBounds() : default;

        internal bool IsLive => !IsNull(this) && m_Enabled && !IsNull(gameObject) && gameObject.activeInHierarchy;

        internal virtual bool TryGetShape(out Shape shape)
        {
            shape = default;
            return false;
        }

        internal static float MaxAbs(float a, float b) => MathF.Max(MathF.Abs(a), MathF.Abs(b));
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        internal override bool TryGetShape(out Shape shape)
        {
            var t = transform;
            shape = Shape.Box(t.TransformPoint(m_Center), t.rotation, Shape.Abs(Vector3.Scale(m_Size, t.lossyScale)) * 0.5f);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        internal override bool TryGetShape(out Shape shape)
        {
            var t = transform;
            var scale = t.lossyScale;
            var c = t.TransformPoint(m_Center);
            shape = Shape.Capsule(c, c, MathF.Abs(m_Radius) * MaxAbs(scale.x, MaxAbs(scale.y, scale.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        internal override bool TryGetShape(out Shape shape)
        {
            var t = transform;
            var s = t.lossyScale;
            float along, across;
            Vector3 axis;
            switch (m_Direction)
            {
                case 0:
                    along = MathF.Abs(s.x);
                    across = MaxAbs(s.y, s.z);
                    axis = Vector3.right;
                    break;
                case 2:
                    along = MathF.Abs(s.z);
                    across = MaxAbs(s.x, s.y);
                    axis = Vector3.forward;
                    break;
                default:
                    along = MathF.Abs(s.y);
                    across = MaxAbs(s.x, s.z);
                    axis = Vector3.up;
                    break;
            }
            shape = CapsuleShape(t.TransformPoint(m_Center), t.rotation * axis, m_Radius * across, m_Height * along);
            return true;
        }

        internal static Shape CapsuleShape(Vector3 center, Vector3 axis, float radius, float height)
        {
            radius = MathF.Abs(radius);
            var half = MathF.Max(MathF.Abs(height) * 0.5f - radius, 0f);
            return Shape.Capsule(center - axis * half, center + axis * half, radius);
        }
    }

    // A collider shaped by a triangle mesh; rays hit the faces seen from the front.
    public partial class MeshCollider : Collider
    {
        internal override bool TryGetShape(out Shape shape)
        {
            shape = default;
            Vector3[] vertices = null;
            int[] triangles = null;
            ReadMesh(ref vertices, ref triangles);
            if (vertices == null || vertices.Length == 0 || triangles == null)
            {
                return false;
            }
            var t = transform;
            Vector3 min = vertices[0], max = vertices[0];
            var world = new Vector3[vertices.Length];
            for (var i = 0; i < vertices.Length; i++)
            {
                min = Shape.Min(min, vertices[i]);
                max = Shape.Max(max, vertices[i]);
                world[i] = t.TransformPoint(vertices[i]);
            }
            var half = Shape.Abs(Vector3.Scale((max - min) * 0.5f, t.lossyScale));
            shape = Shape.Mesh(t.TransformPoint((min + max) * 0.5f), t.rotation, half, world, triangles);
            return true;
        }

        // Filled by the part that knows Mesh (sharedMesh): the mesh's local vertices and triangle indices.
        partial void ReadMesh(ref Vector3[] vertices, ref int[] triangles);
    }
}
