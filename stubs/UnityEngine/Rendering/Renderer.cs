// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): renderers as plain state
// with world bounds computed from what they draw.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        /// <summary>The world-space box around what this renderer draws.</summary>
        public Bounds bounds
        {
            get
            {
                var t = transform;
                var local = LocalBounds();
                if (local == null)
                {
                    return new Bounds(t.position, Vector3.zero);
                }
                var min = local.Value.min;
                var max = local.Value.max;
                Vector3 lo = default, hi = default;
                for (var i = 0; i < 8; i++)
                {
                    var corner = t.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
                    lo = i == 0 ? corner : new Vector3(Math.Min(lo.x, corner.x), Math.Min(lo.y, corner.y), Math.Min(lo.z, corner.z));
                    hi = i == 0 ? corner : new Vector3(Math.Max(hi.x, corner.x), Math.Max(hi.y, corner.y), Math.Max(hi.z, corner.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        // The box around what is drawn, in this object's local space; null when nothing is drawn.
        internal virtual Bounds? LocalBounds() => null;
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds()
        {
            var mesh = GetComponent<MeshFilter>()?.sharedMesh;
            return mesh != null ? mesh.bounds : (Bounds?)null;
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] private Mesh m_Mesh;
        [SerializeField] private Transform[] m_Bones;
        [SerializeField] private Transform m_RootBone;

        public Transform[] bones
        {
            get => (Transform[])(m_Bones ?? Array.Empty<Transform>()).Clone();
            set => m_Bones = (Transform[])(value ?? Array.Empty<Transform>()).Clone();
        }

        public Transform rootBone
        {
            get => m_RootBone;
            set => m_RootBone = value;
        }

        internal override Bounds? LocalBounds() => m_Mesh != null ? m_Mesh.bounds : (Bounds?)null;
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private bool m_FlipX;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public bool flipX
        {
            get => m_FlipX;
            set => m_FlipX = value;
        }

        internal override Bounds? LocalBounds()
        {
            if (m_Sprite == null)
            {
                return null;
            }
            var b = m_Sprite.bounds;
            b.center = new Vector3(m_FlipX ? -b.center.x : b.center.x, b.center.y, b.center.z);
            return b;
        }
    }
}
