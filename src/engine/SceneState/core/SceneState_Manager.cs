/*
 * Holds the scene's typed key/value state in a Blackboard, alongside one table of change callbacks
 * per value type. It is reached through the static Instance, which the first Awake sets. SetValue
 * stores the value and then calls only the callbacks registered for the same key and the same T,
 * so a subscriber to int "x" is not told about a float "x" write. Callback tables are created on
 * first use, keyed by type name. ClearSceneStates drops values and subscriptions together. The
 * list methods collect distinct, sorted keys from parameter components found in loaded scenes.
 */
using System;
using System.Collections.Generic;
using Norvonor.Datas;
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class SceneStateManager : MonoBehaviour
    {
        public static SceneStateManager Instance;
        
        [SerializeField] private SceneRequirementVerifier _verifier;
        
        private Blackboard _sceneStateBlackboard;
        private Dictionary<string, SceneStateValueDict> _callbackDictionary;

        private void Awake()
        {
            // A later manager leaves Instance alone and skips Init, so its blackboard and tables
            // stay null.
            if (Instance == null)
            {
                Instance = this;
                
                Init();
            }
        }

        private void Init()
        {
            _sceneStateBlackboard = new Blackboard();
            
            _callbackDictionary = new Dictionary<string, SceneStateValueDict>();
            
            // The verifier is optional. When present it hooks scene loads through this manager.
            if(_verifier != null)
                _verifier.Init(this);
        }

        public bool HasValue<T>(string key)
        {
            return _sceneStateBlackboard.HasValue<T>(key);
        }
        
        public T GetValue<T>(string key)
        {
            return _sceneStateBlackboard.RetrieveData<T>(key);
        }

        public void SetValue<T>(string key, T value)
        {
            _sceneStateBlackboard.StoreData(value, key);
            
            // The lookup uses T, so it must match the T used when subscribing.
            var action = GetValueAction<T>(key);
            action?.Invoke(value);
        }

        private Action<T> GetValueAction<T>(string key)
        {
            var dict = GetValueDict<T>();

            var action = dict.GetAction(key);

            return action;
        }

        private SceneStateValueDict<T> GetValueDict<T>()
        {
            // The type's name picks the table. The cast below holds because only this method adds
            // entries, and it always adds a table of the same T under typeof(T)'s name.
            var typeName = typeof(T).ToString();

            SceneStateValueDict<T> dict;	
            
            if(!_callbackDictionary.ContainsKey(typeName))
            {
                dict = new SceneStateValueDict<T>();
                _callbackDictionary.Add(typeName, dict);
            }
            else
            {
                dict = (SceneStateValueDict<T>)_callbackDictionary[typeName];
            }

            return dict;
        }

        public void SubscribeToValue<T>(string key, Action<T> callback)
        {
            var dict = GetValueDict<T>();

            dict.Subscribe(key, callback);
        }

        public void UnsubscribeToValue<T>(string key, Action<T> callback)
        {
            var dict = GetValueDict<T>();
            
            dict.Unsubscribe(key, callback);
        }

        public void ClearSceneStates()
        {
            // Subscriptions go too, so components that subscribed earlier get no further callbacks
            // unless they subscribe again.
            _callbackDictionary.Clear();
            _sceneStateBlackboard.ClearBlackboard();
        }


        public bool GetStatus(string key, out string status)
        {
            string value = null;

            // Types are tried in the order string, int, bool, and floats are never reported. With
            // no match the method returns false, and status reads "key - " because a null value
            // interpolates as empty.
            if (HasValue<string>(key))
                value = GetValue<string>(key);
            else if (HasValue<int>(key))
                value = GetValue<int>(key).ToString();
            else if (HasValue<bool>(key))
                value = GetValue<bool>(key).ToString();

            status = $"{key} - {value}";
            
            return value != null;
        }

        public List<string> GetActionsList()
        {
            // Duplicates are removed before sorting, so keys "b", "a", "b" give ["a", "b"].
            var actions = FindObjectsOfType<SceneStateActionParameter>();
            var actList = new List<string>();

            foreach (var act in actions)
            {
                if (!actList.Contains(act.Key))
                {
                    actList.Add(act.Key);
                }
            }

            actList.Sort();
            return actList;
        }
        
        public List<string> GetObjectsList()
        {
            var objects = FindObjectsOfType<SceneStateObjectParameter>();
            var objList = new List<string>();

            foreach (var obj in objects)
            {
                if (!objList.Contains(obj.Key))
                {
                    objList.Add(obj.Key);
                }
            }

            objList.Sort();
            return objList;
        }
        
        /// <summary>
        /// The non-generic base lets one dictionary hold tables for different value types.
        /// </summary>
        private class SceneStateValueDict {}
        
        private class SceneStateValueDict<T> : SceneStateValueDict
        {
            private Dictionary<string, Action<T>> _dictionary;

            public SceneStateValueDict()
            {
                _dictionary = new Dictionary<string, Action<T>>();
            }
            
            public void Subscribe(string key, Action<T> callback)
            {
                if (!_dictionary.ContainsKey(key))
                {
                    _dictionary.Add(key, callback);
                }
                else
                {
                    // Callbacks are combined as one delegate, so a callback added twice is called
                    // twice per write.
                    _dictionary[key] += callback;
                }
            }

            public void Unsubscribe(string key, Action<T> action)
            {
                if (_dictionary.ContainsKey(key))
                {
                    // Removing the last callback leaves a null entry, which GetAction returns and
                    // SetValue skips through its null-conditional call.
                    _dictionary[key] -= action;
                }
            }

            public Action<T> GetAction(string key)
            {
                if (_dictionary.ContainsKey(key))
                {
                    return _dictionary[key];
                }

                return null;
            }
        }
    }
}
