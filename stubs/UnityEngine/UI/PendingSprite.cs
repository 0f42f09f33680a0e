// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): a placeholder Sprite so that Image builds
// before the rendering part is merged; delete this file when Rendering's Sprite is in.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
