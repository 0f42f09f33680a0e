/*
 * Keeps save data in named groups. Each group is held as a SaveFileCollection and written as one
 * file under the application's persistent data folder. Values are wrapped as JSON save files and
 * stored in their group's collection, which is read from disk on first access and then cached;
 * storing also marks the group dirty. Nothing reaches disk until Save, which writes every dirty
 * group and clears the dirty list. InternalLoad and InternalSave are virtual so that subclasses
 * can replace the file access.
 */
using System.Collections.Generic;
using System.IO;
using Norvonor.Datas;
using UnityEngine;

namespace Norvonor.LPEngine.SaveLoad
{
    public class SaveManager : BaseSaveManager
    {
        private const string FILE_NAME = "save";
        private const string EXTENSION = ".wobj";

        string _slotIdPrefix = FILE_NAME;
        /// <summary>
        /// Left at its default of 0 here, so the slot folder is save0.
        /// </summary>
        private int _slotId;

        private Dictionary<string, SaveFileCollection> _allSaveFiles;
        private List<SaveFileCollection> _dirtySaveFiles;

        public SaveManager()
        {
            _allSaveFiles = new Dictionary<string, SaveFileCollection>();
            _dirtySaveFiles = new List<SaveFileCollection>();
        }                

        private string GetDirectoryPath()
        {
            return $"{Application.persistentDataPath}/{_slotIdPrefix}{_slotId}/";
        }

        private string GetFileName(string groupId)
        {
            return $"{groupId}_{FILE_NAME}{EXTENSION}";
        }

        private string GetFullPath(string groupId)
        {
            // Example: slot 0 and group id world give <persistent data
            // path>/save0/world_save.wobj.
            return $"{GetDirectoryPath()}{GetFileName(groupId)}";
        }

        public override void Save()
        {
            foreach (SaveFileCollection group in _dirtySaveFiles)
            {
                SaveCollection(group);
            }
            // Cleared after the loop, so a group stored again later is marked dirty again and
            // rewritten on the next Save.
            _dirtySaveFiles.Clear();
        }

        public override void StoreSaveData<T>(string key, T value, string groupId = "")
        {
            JsonSaveFile<T> jsonFile = new JsonSaveFile<T>(value);
            Store(key, jsonFile, groupId);
        }

        void Store<T>(string key, T value, string groupId = "") where T : BaseSaveFile, new()
        {
            SaveFileCollection collection;
            if (_allSaveFiles.ContainsKey(groupId))
            {
                collection = _allSaveFiles[groupId];
            }
            else
            {
                collection = LoadCollection(groupId);
            }

            // The list check keeps a group from being written twice in one Save.
            if (!_dirtySaveFiles.Contains(collection))
            {
                _dirtySaveFiles.Add(collection);
            }

            collection.Store(key, value);
        }

        public override T RestoreSaveData<T>(string key, string groupId = "")
        {
            JsonSaveFile<T> jsonFile = Restore<JsonSaveFile<T>>(key, groupId);
            return jsonFile.Data;
        }

        T Restore<T>(string key, string groupId = "") where T : BaseSaveFile, new()
        {
            SaveFileCollection collection;
            if (_allSaveFiles.ContainsKey(groupId))
            {
                collection = _allSaveFiles[groupId];
            }
            else
            {
                // Loading registers the group in _allSaveFiles, so later calls reuse the same
                // collection.
                collection = LoadCollection(groupId);
            }

            return collection.Restore<T>(key);
        }

        protected virtual SaveFileCollection InternalLoad(string groupId)
        {
            SaveFileCollection collection = new SaveFileCollection(groupId);
            string path = GetFullPath(groupId);
            // When no file exists, the group starts as an empty collection that is still cached.
            if (File.Exists(path))
            {
                string json = File.ReadAllText(path);
                collection.Load(json);
            }

            // Dictionary.Add throws on a duplicate id; callers reach this only after ContainsKey
            // returned false.
            _allSaveFiles.Add(groupId, collection);

            return collection;
        }

        SaveFileCollection LoadCollection(string groupId)
        {
            return InternalLoad(groupId);
        }

        protected virtual void InternalSave(SaveFileCollection collection)
        {
            string path = GetDirectoryPath();

            // The slot folder is created on first write, so saving works before any file exists.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            File.WriteAllText(GetFullPath(collection.GroupId), collection.Save());
        }

        void SaveCollection(SaveFileCollection collection)
        {
            InternalSave(collection);
        }
    }
}
