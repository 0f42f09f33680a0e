/*
 * Int parameter that either overwrites its key with Value or adds Value to the current one.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class IntSceneStateActionParameter : SceneStateActionParameter<int>
    {
        [SerializeField] private ActionMode _mode;

        public override void Resolve()
        {
            switch (_mode)
            {
                case ActionMode.Add:
                    // Read, add, then store again. With a stored 4 and a Value of -1, the key
                    // becomes 3 and subscribers receive 3.
                    var currentValue = SceneStateManager.Instance.GetValue<int>(Key);

                    currentValue += Value;
                    
                    SceneStateManager.Instance.SetValue(Key, currentValue);
                    break;
                default:
                    base.Resolve();
                    break;
            }
        }
    }
}
