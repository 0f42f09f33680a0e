// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Camera as plain state, with a plain perspective
// projection from its transform for the point conversions.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox,
        SolidColor,
        Depth,
        Nothing
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2
    }

    public sealed class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye
        {
            Left,
            Right,
            Mono
        }

        [SerializeField] private float m_Depth;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;
        [SerializeField] private DepthTextureMode m_DepthTextureMode;
        private Shader _replacementShader;
        private string _replacementTag = "";

        public float depth
        {
            get => m_Depth;
            set => m_Depth = value;
        }

        public CameraClearFlags clearFlags
        {
            get => m_ClearFlags;
            set => m_ClearFlags = value;
        }

        public float nearClipPlane
        {
            get => m_NearClipPlane;
            set => m_NearClipPlane = value;
        }

        public RenderTexture targetTexture
        {
            get => m_TargetTexture;
            set => m_TargetTexture = value;
        }

        public DepthTextureMode depthTextureMode
        {
            get => m_DepthTextureMode;
            set => m_DepthTextureMode = value;
        }

        /// <summary>
        /// The camera's viewport rect plays no part here: the size is the whole target's or the
        /// screen's, where Unity's pixelWidth and pixelHeight are those of the camera's pixelRect,
        /// the share of the target set by its rect.
        /// </summary>
        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;

        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

        private float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        /// <summary>
        /// The shader and tag are only stored and passed on by CopyFrom; nothing is drawn with
        /// them, whereas Unity renders the camera's view with the replacement shader.
        /// </summary>
        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            _replacementShader = shader;
            _replacementTag = replacementTag ?? "";
        }

        /// <summary>Takes the other camera's settings, its transform's pose and its object's layer.</summary>
        public void CopyFrom(Camera other)
        {
            m_Depth = other.m_Depth;
            m_ClearFlags = other.m_ClearFlags;
            m_FieldOfView = other.m_FieldOfView;
            m_NearClipPlane = other.m_NearClipPlane;
            m_FarClipPlane = other.m_FarClipPlane;
            m_CullingMask = other.m_CullingMask;
            m_TargetTexture = other.m_TargetTexture;
            m_DepthTextureMode = other.m_DepthTextureMode;
            _replacementShader = other._replacementShader;
            _replacementTag = other._replacementTag;
            transform.SetPositionAndRotation(other.transform.position, other.transform.rotation);
            gameObject.layer = other.gameObject.layer;
        }

        // Half the view's width and height at the given distance ahead.
        private (float halfWidth, float halfHeight) HalfExtent(float distance)
        {
            var halfHeight = distance * MathF.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return (halfHeight * aspect, halfHeight);
        }

        // Camera space: x right, y up, z the distance ahead along the camera's forward.
        private Vector3 ToCameraSpace(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);

        private Vector3 FromCameraSpace(Vector3 local) => transform.position + transform.rotation * local;

        private Vector3 ViewportToCamera(Vector3 viewport)
        {
            var (halfWidth, halfHeight) = HalfExtent(viewport.z);
            return new Vector3((viewport.x * 2f - 1f) * halfWidth, (viewport.y * 2f - 1f) * halfHeight, viewport.z);
        }

        private Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = ToCameraSpace(position);
            var (halfWidth, halfHeight) = HalfExtent(local.z);
            return new Vector3((local.x / halfWidth + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
            => FromCameraSpace(ViewportToCamera(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z)));

        /// <summary>The corners of a viewport rectangle at distance z, in camera space: bottom-left, top-left, top-right, bottom-right.</summary>
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            if (outCorners == null || outCorners.Length < 4)
            {
                throw new ArgumentException("outCorners must hold at least 4 elements", nameof(outCorners));
            }
            // The eye argument is ignored, so every call gives the mono corners; in Unity, Left or
            // Right gives that eye's stereo frustum instead.
            outCorners[0] = ViewportToCamera(new Vector3(viewport.x, viewport.y, z));
            outCorners[1] = ViewportToCamera(new Vector3(viewport.x, viewport.y + viewport.height, z));
            outCorners[2] = ViewportToCamera(new Vector3(viewport.x + viewport.width, viewport.y + viewport.height, z));
            outCorners[3] = ViewportToCamera(new Vector3(viewport.x + viewport.width, viewport.y, z));
        }
    }
}
