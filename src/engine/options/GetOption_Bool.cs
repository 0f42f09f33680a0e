/*
 * Reads a bool option by its key from OptionsManager, returning false when no manager exists.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Options
{
    public class GetOption_Bool : BaseGetOption<bool>
    {
        [SerializeField] private OptionsManager.OptionKey _key;
        
        public override bool GetOptionValue()
        {
            // The && short-circuits, so the manager is only called when it exists.
            return OptionsManager.Instance != null && OptionsManager.Instance.GetOptionValue_Bool(_key);
        }
    }
}
