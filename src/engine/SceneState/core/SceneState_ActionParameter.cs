/*
 * Components that write a serialized value into the scene state under a key chosen in the
 * inspector. Resolve in the typed base stores Value through SceneStateManager.Instance.SetValue,
 * which also notifies subscribers to that key and type.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public abstract class SceneStateActionParameter : MonoBehaviour, IKeyed
    {
        [KeyedStringDropdown(typeof(SceneStateActionParameter), typeof(SceneStateObjectParameter))]
        [SerializeField] protected string _setKeyTo;

        public abstract void Resolve();

        public string Key => _setKeyTo;
    }

    public abstract class SceneStateActionParameter<T> : SceneStateActionParameter
    {
        /// <summary>
        /// Only the int and float subclasses read this. Set, and any other value, falls through to
        /// the plain store.
        /// </summary>
        protected enum ActionMode
        {
            Set,
            Add
        }
        
        [SerializeField] protected T Value;
        
        public override void Resolve()
        {
            // Overwrites any earlier value of type T under the key.
            SceneStateManager.Instance.SetValue(Key,  Value);
        }
    }

    public class StringSceneStateActionParameter : SceneStateActionParameter<string>
    {
        
    }

    public class BoolSceneStateActionParameter : SceneStateActionParameter<bool>
    {
        
    }
}
