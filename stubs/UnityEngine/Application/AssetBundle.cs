// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): asset bundles. Unity's bundle files can't be
// read here: a bundle file that exists holds the assets the host registered for its path (none: an empty bundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, Object[]> _registered = new Dictionary<string, Object[]>();
        private static readonly HashSet<string> _loaded = new HashSet<string>();
        private readonly string _path;
        private readonly Object[] _assets;
        private readonly List<Object> _loadedAssets = new List<Object>();
        private bool _unloaded;

        private AssetBundle(string path, Object[] assets)
        {
            _path = path;
            _assets = assets;
            name = Path.GetFileName(path);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError($"Unable to open archive file: {path}");
                return null;
            }
            var key = Path.GetFullPath(path);
            if (!_loaded.Add(key))
            {
                Debug.LogError($"The AssetBundle '{path}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            return new AssetBundle(key, _registered.TryGetValue(key, out var assets) ? assets : new Object[0]);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (_unloaded)
            {
                throw new InvalidOperationException("This AssetBundle has been unloaded.");
            }
            // Only an asset's bare name matches here; Unity also finds an asset by its full path
            // within the bundle.
            var asset = _assets.OfType<T>().FirstOrDefault(a => a && string.Equals(a.name, name, StringComparison.OrdinalIgnoreCase));
            if (asset != null)
            {
                _loadedAssets.Add(asset);
            }
            return asset;
        }

        // Unloading with unloadAllLoadedObjects destroys the assets loaded from this bundle, as in Unity.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (_unloaded)
            {
                return;
            }
            _unloaded = true;
            _loaded.Remove(_path);
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in _loadedAssets)
                {
                    DestroyImmediate(asset);
                }
            }
            _loadedAssets.Clear();
            DestroyImmediate(this);
        }

        internal static void Register(string path, Object[] assets) => _registered[Path.GetFullPath(path)] = assets.ToArray();

        internal static void ResetState()
        {
            _registered.Clear();
            _loaded.Clear();
        }
    }
}
