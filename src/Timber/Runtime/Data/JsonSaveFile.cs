/*
 * Saves any T with a parameterless constructor as JSON through Unity's JsonUtility. Loading empty
 * text, or text that throws while parsing, gives a fresh T instead of an exception.
 */
using System;
using UnityEngine;

namespace Norvonor.Datas
{
    public class JsonSaveFile<T>: BaseSaveFile<T> where T : new()
    {
        private T _data;

        public override T Data
        {
            get => _data;
            set => _data = value;
        }

        public JsonSaveFile()
        {
            _data = new T();
        }
        
        public JsonSaveFile(T data)
        {
            _data = data;
        }

        public override string Save()
        {
            return JsonUtility.ToJson(_data);
        }

        protected override T ToData(string save)
        {
            try
            {
                // Empty or null save text skips parsing and returns a new T.
                return String.IsNullOrEmpty(save) ? new T() : JsonUtility.FromJson<T>(save);
            }
            catch (System.Exception)
            {
                return new T();
            }
        }
    }
} 
