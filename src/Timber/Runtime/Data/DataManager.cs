/*
 * Scene singleton that forwards typed store and retrieve calls to one private Blackboard. The
 * first instance to run Awake becomes Instance and creates the blackboard.
 */
using UnityEngine;

namespace Norvonor.Datas
{
    public class DataManager : MonoBehaviour
    {
        public static DataManager Instance;
        private Blackboard _blackboard;
        private void Awake()
        {
            if (Instance == null)
            {
                Instance   = this;
                _blackboard = new Blackboard();
            }
            else
            {
                Debug.LogWarning("Duplicate DataManager on GameObject: " + gameObject.name);
                // Destroys only this component, leaving its GameObject in place.
                Destroy(this);
            }
        }
        
        public bool RetrieveData<T>(string key, out T data)
        {
            return _blackboard.RetrieveData(key, out data);
        }

        public T RetrieveData<T>(string key)
        {
            return _blackboard.RetrieveData<T>(key);
        }
        
        public void StoreData<T>(T data, string key)
        {
            _blackboard.StoreData(data, key);
        }
    }
}
