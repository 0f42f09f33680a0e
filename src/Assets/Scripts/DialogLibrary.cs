/*
 * Stores dialogs by character and scene key joined with a hyphen. LoadDialog keeps the first
 * dialog seen for a key and ignores later ones with the same key. GetDialog logs a warning and
 * returns null when the key is missing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class DialogLibrary
    {
        private Dictionary<string, Dialog> _dialogDictionary;

        public DialogLibrary()
        {
            _dialogDictionary = new Dictionary<string, Dialog>();
        }

        public void LoadDialogs(Dialog[] dialogs)
        {
            foreach (var dialog in dialogs)
            {
                LoadDialog(dialog);
            }
        }

        public void LoadDialog(Dialog dialog)
        {
            string key = GetKey(dialog.Character, dialog.SceneKey);
            // A duplicate key keeps the earlier dialog rather than replacing it.
            if (!_dialogDictionary.ContainsKey(key))
            {
                _dialogDictionary.Add(key, dialog);
            }
        }

        public Dialog GetDialog(string character, string sceneKey)
        {
            string key = GetKey(character, sceneKey);
            if (_dialogDictionary.ContainsKey(key))
            {
                return _dialogDictionary[key];
            }

            Debug.LogWarning("DialogDictionary did not contain key: " + key);
            return null;
        }

        private string GetKey(string character, string sceneKey)
        {
            // For example, character "Mira" with scene "intro" gives the key "Mira-intro".
            return $"{character}-{sceneKey}";
        }
    }
}
