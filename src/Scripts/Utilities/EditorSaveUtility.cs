/*
 * Saves and loads objects as JSON text files in an EditorData folder under Application.dataPath,
 * one file per key. Load returns a fresh instance when the file is missing or parses to null,
 * which the new() constraint allows.
 */
using System.IO;
using UnityEngine;

namespace Norvonor.LPEngine.Utilities
{
    /// <summary>
    /// A very basic file saving system for the editor
    /// </summary>
    public static class EditorSaveUtility
    {
        const string FOLDER = "EditorData";
        const string EXTENSION = ".txt";
         
        public static void Save<T>(string key, T value) where T : new()
        {
            var savedString = JsonUtility.ToJson(value);
            // This overwrites any earlier file for the same key. GetFullPath creates the folder
            // first if it does not exist.
            File.WriteAllText(GetFullPath(key), savedString);
        }

        public static T Load<T>(string key) where T : new()
        {
            var path = GetFullPath(key);
            if (File.Exists(path))
            {
                T tempObject = JsonUtility.FromJson<T>(File.ReadAllText(path));
                if (tempObject != null)
                {
                    return tempObject;
                }
            }

            return new T();
        }

        private static string GetFullPath(string key)
        {
            var dir = GetDirectory();
            // For the key "settings", this gives <dataPath>/EditorData/settings.txt. The key is
            // inserted as given, without any checks.
            return $"{dir}/{key}{EXTENSION}";
        }

        private static string GetDirectory()
        {
            string physicalPath = Path.Combine(Application.dataPath, FOLDER);

            if (!Directory.Exists(physicalPath))
            {
                Directory.CreateDirectory(physicalPath);
            }
            return physicalPath;
        }
    }
}
