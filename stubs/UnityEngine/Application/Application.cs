// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): Application, its folders (settable by the host)
// and Quit, which ends the host's loop.
using System;
using System.IO;

namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        private static string _persistentDataPath;
        private static string _dataPath;

        // From UNITY_PERSISTENT_DATA_PATH, else a Norvonor folder in the user's local data folder; created if missing.
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        var local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        if (string.IsNullOrEmpty(local))
                        {
                            local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
                        }
                        path = Path.Combine(local, "Norvonor");
                    }
                    SetPersistentDataPath(path);
                }
                return _persistentDataPath;
            }
        }

        // From UNITY_DATA_PATH, else a Data folder next to the running program.
        public static string dataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    var path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    SetDataPath(string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Data") : path);
                }
                return _dataPath;
            }
        }

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        public static void Quit() => UnityHost.QuitRequested = true;

        internal static void SetPersistentDataPath(string path)
        {
            path = Folder(path);
            Directory.CreateDirectory(path);
            _persistentDataPath = path;
        }

        internal static void SetDataPath(string path) => _dataPath = Folder(path);

        private static string Folder(string path)
        {
            var full = Path.GetFullPath(path);
            // Separators stay as the platform gives them, so on Windows these paths hold
            // backslashes, and streamingAssetsPath mixes both kinds. Unity's folder paths use
            // forward slashes.
            return full.Length > 1 ? full.TrimEnd('/', '\\') : full;
        }

        internal static void ResetState() => backgroundLoadingPriority = ThreadPriority.Normal;
    }
}
