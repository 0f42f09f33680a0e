// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): a text asset, made by the host from a string.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text ?? "";
        }

        public string text { get; }

        public override string ToString() => text;
    }
}
