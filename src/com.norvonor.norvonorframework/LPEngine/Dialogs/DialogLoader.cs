/*
 * Builds a DialogLibrary from dialog text files, using a TextAssetCollection from the asset bundle
 * when one loads and the serialized one otherwise. Each text asset is split on '~' into dialogs
 * and each dialog into lines. Bracketed header lines set the active character and scene key, and
 * every other line becomes a Line with its {action} tokens pulled out. The active character and
 * key live in fields that persist across dialogs and assets, so a dialog without its own header
 * takes the last values seen. GetCategorizedKeys scans the raw text of whichever collection is in
 * the field at that moment, so it sees the bundle collection only after GetLibraryFromAssets has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Norvonor.AssetManagement;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class DialogLoader : MonoBehaviour, ICategorizedKeysProvider
    {
        [SerializeField] private TextAssetCollection _textAssetCollection;

        private const string BUNDLE_KEY = "wobj_dialog";
        private const string ASSET_NAME = "000_DialogCollection";

        /// <summary>
        /// Lazily captures the text between each pair of braces; for example "Hi {wave} there
        /// {smile}" yields "wave" and "smile".
        /// </summary>
        private const string ACTION_REGEX = "[{](.*?)[}]";
        /// <summary>
        /// Captures everything before the first colon on a line, so "Glen: hello" yields "Glen".
        /// </summary>
        private const string CHARACTER_NAME_REGEX = "(.*?)[:]";

        /// <summary>
        /// Set by SetKeys and read by LoadDialog. They are never reset, so their values carry over
        /// into later dialogs and later files.
        /// </summary>
        private string _activeCharacter;
        private string _activeKey;

        public DialogLibrary GetLibraryFromAssets()
        {
            DialogLibrary newLibrary = new DialogLibrary();
            

            
            // A collection loaded from the bundle replaces the serialized one for this and every
            // later call, including GetCategorizedKeys.
            TextAssetCollection collection =
                AssetBundleManager.LoadObjectFromAssetBundle<TextAssetCollection>(BUNDLE_KEY, ASSET_NAME);
            if (collection != null)
            {
                _textAssetCollection = collection;
            }
            
            // With no collection or no asset list, the result is an empty library rather than
            // null.
            if (_textAssetCollection == null  || _textAssetCollection.TextAssets == null)
            {
                return newLibrary;
            }

            foreach (var textAsset in _textAssetCollection.TextAssets)
            {
                Dialog[] dialogs = SplitTextAsset(textAsset);
                newLibrary.LoadDialogs(dialogs);
            }

            return newLibrary;
        }

        private Dialog[] SplitTextAsset(TextAsset asset)
        {
            List<Dialog> dialogs = new List<Dialog>();
            string[] dialogArrays = asset.text.Split('~');
            foreach (var l in dialogArrays)
            {
                // RemoveEmptyEntries drops blank lines. A lone "\r" left over from CRLF endings is
                // not empty here, but it trims to nothing in RegexCaptures and LoadLine then drops
                // it.
                string[] lines = l.Split(new[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
                Dialog d = LoadDialog(lines);
                if (d != null)
                {
                    dialogs.Add(d);
                }
            }

            return dialogs.ToArray();
        }

        private Dialog LoadDialog(string[] lines)
        {
            List<Line> resultLines = new List<Line>();
            string previousCharacter = "";

            Regex characterRegex = new Regex(CHARACTER_NAME_REGEX);

            foreach (string line in lines)
            {
                string l = line;
                // A header such as "[c=Glen; k=Intro]" loses its brackets and only updates the
                // active keys. It adds no Line.
                if (l.StartsWith("["))
                {
                    l = line.Replace("[", "");
                    l = l.Replace("]", "");
                    SetKeys(l);
                    continue;
                }

                Line actualLine = LoadLine(l, previousCharacter, characterRegex);
                if (actualLine != null)
                {
                    previousCharacter = actualLine.character;
                    resultLines.Add(actualLine);
                }
            }

            // The dialog is tagged with whatever key and character are active when its last line
            // is read, which may come from a header in an earlier dialog.
            return new Dialog(resultLines.ToArray())
            {
                SceneKey = _activeKey,
                Character = _activeCharacter
            };
        }

        private void SetKeys(string line)
        {
            // For example, "c=Glen; k=Intro" sets _activeCharacter to "glen" and _activeKey to
            // "intro". A pair without exactly one '=' is ignored, and so are unknown keys.
            string[] keyValues = line.Split(';');
            foreach (var kv in keyValues)
            {
                string[] keyValue = kv.Split('=');
                if (keyValue.Length == 2)
                {
                    string key = keyValue[0].ToLower().Trim();
                    string value = keyValue[1].ToLower().Trim();
                    switch (key)
                    {
                        case "character":
                        case "c":
                            _activeCharacter = value;
                            break;
                        case "key":
                        case "k":
                            _activeKey = value;
                            break;
                    }
                }
            }
        }

        private Line LoadLine(string line, string previousCharacter, Regex characterRegex)
        {
            // For example, "Glen: Hi {smile}" gives actions ["smile"] and cleanLine "Glen: Hi".
            // The speaker prefix stays in the text.
            List<string> actions = RegexCaptures(line, ACTION_REGEX, out string cleanLine);
            // A line that has neither text nor actions once the braces are removed is skipped and
            // does not change previousCharacter.
            if (string.IsNullOrEmpty(cleanLine) && actions.Count <= 0)
            {
                return null;
            }

            string character = previousCharacter;
            Match characterMatch = characterRegex.Match(line);
            if (characterMatch.Groups.Count > 1)
            {
                character = characterMatch.Groups[1].Value;
            }

            return new Line()
            {
                actions = actions.ToArray(),
                line = cleanLine,
                character = character
            };
        }

        /// <summary>
        /// Collects group 1 of every match and skips empty captures such as "{}", although those
        /// are still removed from cleanLine. The cleaned text is trimmed at both ends.
        /// </summary>
        public List<string> RegexCaptures(string input, string pattern, out string cleanLine)
        {
            Regex actionRegex = new Regex(pattern);
            MatchCollection matches = actionRegex.Matches(input);
            List<string> captures = new List<string>();
            foreach (Match match in matches)
            {
                if (match.Groups.Count > 1)
                {
                    string captureInGroup = match.Groups[1].Value;
                    if (!string.IsNullOrEmpty(captureInGroup))
                    {
                        captures.Add(captureInGroup);
                    }
                }
            }

            cleanLine = actionRegex.Replace(input, "");
            cleanLine = cleanLine.Trim();
            return captures;
        }

        public Dictionary<string, List<string>> GetCategorizedKeys()
        {
            Dictionary<string, List<string>> characterToKeys = new Dictionary<string, List<string>>();
            // This matches only headers that give the character before the key, ignoring case;
            // "[c=Glen; k=Intro]" adds "intro" under "glen". Keys that repeat are added again, and
            // headers with the key first are not counted.
            Regex pullDialogRegex = new Regex(@"\[\s*(?:character|c)\s*=([^;\]\n]*);\s*(?:key|k)\s*=([^;\]\n]*)(;|\])", RegexOptions.IgnoreCase);
            foreach (var textAsset in _textAssetCollection.TextAssets)
            {
                MatchCollection matches = pullDialogRegex.Matches(textAsset.text);
                foreach (Match m in matches)
                {
                    if (m.Groups.Count >= 3)
                    {
                        var character = m.Groups[1].Value.ToLower().Trim();
                        var key = m.Groups[2].Value.ToLower().Trim();
                        if (!characterToKeys.ContainsKey(character))
                        {
                            characterToKeys.Add(character, new List<string>());
                        }

                        characterToKeys[character].Add(key);
                    }
                }
            }

            return characterToKeys;
        }
    }
}
