/*
 * A string-keyed store that appends the stored type's full name to each key, so one key can hold a
 * separate value per type. For example, StoreData(5, "hp") lands under "hp_System.Int32", and only
 * RetrieveData<int>("hp") finds it. Data exposes the raw dictionary with these combined keys.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Norvonor.Datas
{
    public class Blackboard
    {
        private Dictionary<string, object> _data;

        public Dictionary<string, object> Data
        {
            get => _data;
            set => _data = value;
        }

        public Blackboard()
        {
            _data = new Dictionary<string, object>();
        }

        public bool HasValue<T>(string key)
        {
            var typedKey = $"{key}_{typeof(T)}";
            return _data.ContainsKey(typedKey);
        }

        public bool RetrieveData<T>(string key, out T data)
        {
            var typedKey = $"{key}_{typeof(T)}";
            if (_data.ContainsKey(typedKey))
            {
                // The cast throws InvalidCastException if the stored object is not a T, which can
                // happen after Data is replaced wholesale.
                data = (T) _data[typedKey];
                return true;
            }

            data = default(T);
            return false;
        }

        /// <summary>
        /// A missing key returns default(T), which looks the same as a stored default. The out
        /// overload tells the two apart.
        /// </summary>
        public T RetrieveData<T>(string key)
        {
            T data = default(T);
            var typedKey = $"{key}_{typeof(T)}";
            if (_data.ContainsKey(typedKey))
            {
                data = (T) _data[typedKey];
            }

            return data;
        }
        
        public void StoreData<T>(T data, string key)
        {
            var typedKey = $"{key}_{typeof(T)}";
            // Storing under an existing typed key overwrites its value.
            if (!_data.ContainsKey(typedKey))
            {
                _data.Add(typedKey, data);
            }
            else
            {
                _data[typedKey] = data;
            }
        }

        public void ClearBlackboard()
        {
            _data.Clear();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (var kvp in _data)
            {
                sb.AppendLine($"{kvp.Key} : {kvp.Value}");
            }

            return sb.ToString();
        }
    }
}
