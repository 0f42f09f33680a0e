// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's part for rendering assets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Makes a Sprite of the given name covering a whole texture of the given pixel size, pivot at its centre.</summary>
        public static Sprite MakeSprite(string name, int width, int height)
        {
            var sprite = Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>The file names of the screenshots asked for through ScreenCapture, in order.</summary>
        public static IReadOnlyList<string> ScreenshotRequests => ScreenCapture.Requests;
    }
}
