/*
 * Holds one group's save entries by key in two forms: parsed BaseSaveFile objects, and raw text
 * from Load that has not yet been parsed. Restore parses raw text lazily into the requested type
 * and moves it into the object dictionary. Save writes every entry as key⎗text⎘, with objects
 * first and then raw entries, and Load splits that format back into raw entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BinaryReader = System.IO.BinaryReader;
using BinaryWriter = System.IO.BinaryWriter;

namespace Norvonor.Datas
{
    public class SaveFileCollection
    {
        private string _groupId;
        private Dictionary<string, BaseSaveFile> Collection;
        private Dictionary<string, string> _rawCollection;
        private const char KVP_SPLIT   = '⎗';
        private const char SAVE_SPLIT  = '⎘';
        public string GroupId => _groupId;
        public SaveFileCollection(string groupId)
        {
            _groupId = groupId;
            Collection = new Dictionary<string, BaseSaveFile>();
            _rawCollection = new Dictionary<string, string>();
        }

        ///<summary>
        /// Stores a save object under the given key, replacing any existing entry.
        ///</summary>
        ///<param name="key">The key for this save object.</param>
        ///<param name="value">The object to save</param>
        public void Store<T>(string key, T value) where T : BaseSaveFile, new()
        {
            if (Collection.ContainsKey(key))
                Collection[key] = value;
            else
                Collection.Add(key, value);
            // Dropping any unparsed text for the key keeps Save from also writing the older raw
            // value under the same key.
            _rawCollection.Remove(key);
        }

        public void StoreAsJson<T>(string key, T value) where T : new()
        {
            var saveFile = new JsonSaveFile<T>(value);
            Store(key, saveFile);
        }

        public T Restore<T>(string key) where T : BaseSaveFile, new()
        {
            if (Collection.ContainsKey(key))
            {
                // If the stored object is of another type, the as cast yields null rather than
                // throwing.
                return Collection[key] as T;
            }

            // When the key is in neither dictionary, a fresh T is returned without being added, so
            // nothing is saved for it unless it is stored later.
            T baseSave = new T();
            if (_rawCollection.ContainsKey(key))
            {
                baseSave.Load(_rawCollection[key]);
                Collection.Add(key, baseSave);
                _rawCollection.Remove(key);
            }

            return baseSave;
        }

        public T RestoreFromJson<T>(string key) where T : new()
        {
            var jsonData = Restore<JsonSaveFile<T>>(key);
            return jsonData.Data;
        }
        
        //save functions
        public string Save()
        {
            string SaveString(string key, string save)
            {
                return $"{key}{KVP_SPLIT}{save}{SAVE_SPLIT}";
            }

            StringBuilder sb = new StringBuilder();
            foreach (var kvp in Collection)
            {
                sb.Append(SaveString(kvp.Key, kvp.Value.Save()));
            }

            foreach (var kvp in _rawCollection)
            {
                sb.Append(SaveString(kvp.Key, kvp.Value));
            }

            return sb.ToString();
        }

        public void Load(string save)
        {
            // The trailing separator leaves an empty last piece, and the two-part check in
            // Load(string[]) skips it.
            var splits = save.Split(SAVE_SPLIT);
            Load(splits);
        }

        public void Load(string[] saves)
        {
            for (int i = 0; i < saves.Length; i++)
            {
                var s = saves[i].Split(KVP_SPLIT);
                // An entry is skipped if it lacks the key separator or contains it again in its
                // text. A key already in the raw dictionary makes Add throw.
                if (s.Length == 2)
                {
                    _rawCollection.Add(s[0], s[1]);
                }
            }
        }
    }
}
