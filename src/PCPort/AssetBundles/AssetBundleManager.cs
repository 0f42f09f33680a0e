/*
 * Loads one named asset from a bundle file at StreamingAssets/StandaloneLinux/<bundleKey>. It
 * returns null when the file is missing or cannot be opened as a bundle.
 */
using System.IO;
using UnityEngine;

namespace Norvonor.AssetManagement
{
    public class AssetBundleManager : MonoBehaviour
    {
        public static T LoadObjectFromAssetBundle<T>(string bundleKey, string assetName) where T: Object
        {
            var fPath = GetAssetPath(bundleKey);
            if (!File.Exists(fPath))
            {
                Debug.LogWarningFormat("No bundle at: {0}", fPath);
                return null;
            }
            var bundle = AssetBundle.LoadFromFile(fPath);
            if (bundle == null) return null;
            
            T asset = bundle.LoadAsset<T>(assetName);
            // Unload(false) releases the bundle but keeps objects already loaded from it, so the
            // returned asset stays usable. Each call reopens the bundle from disk.
            bundle.Unload(false);

            return asset;
        }
        
        private static string GetPlatformFolder()
        {
            return "StandaloneLinux";
        }
        
        private static string GetAssetPath(string bundleKey)
        {
            string platformFolder = $"{GetPlatformFolder()}/{bundleKey}";
            return Path.Combine(Application.streamingAssetsPath, platformFolder);
        }
    }
}
