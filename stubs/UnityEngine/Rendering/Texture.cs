// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): textures as plain state (a size, no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public int depth { get; set; }
    }
}
