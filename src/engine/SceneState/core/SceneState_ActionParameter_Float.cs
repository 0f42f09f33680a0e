/*
 * Float parameter that either overwrites its key with Value or adds Value to the current one.
 */
using UnityEngine;

namespace Norvonor.LPEngine.SceneState
{
    public class FloatSceneStateActionParameter : SceneStateActionParameter<float>
    {
        [SerializeField] private ActionMode _mode;

        public override void Resolve()
        {
            switch (_mode)
            {
                case ActionMode.Add:
                    // Read, add, then store again. With a stored 1.5 and a Value of 2, the key
                    // becomes 3.5 and subscribers receive 3.5.
                    var currentValue = SceneStateManager.Instance.GetValue<float>(Key);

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
