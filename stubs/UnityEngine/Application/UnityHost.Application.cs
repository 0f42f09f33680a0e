// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the host's part for the application: its
// folders, text assets and asset bundle contents.
namespace UnityEngine
{
    public static partial class UnityHost
    {
        /// <summary>Sets Application.persistentDataPath (the folder is created if missing).</summary>
        public static void SetPersistentDataPath(string path) => Application.SetPersistentDataPath(path);

        /// <summary>Sets Application.dataPath; streamingAssetsPath is its StreamingAssets subfolder.</summary>
        public static void SetDataPath(string path) => Application.SetDataPath(path);

        /// <summary>Makes a named TextAsset holding the given text.</summary>
        public static TextAsset CreateTextAsset(string name, string text) => new TextAsset(text) { name = name };

        /// <summary>Sets the assets (found by name) that the asset bundle file at the given path holds.</summary>
        public static void RegisterAssetBundle(string path, params Object[] assets) => AssetBundle.Register(path, assets);
    }
}
