/*
 * Reads an int option by its key from OptionsManager, returning 0 when no manager exists.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Options
{
    public class GetOption_Int : BaseGetOption<int>
    {
        [SerializeField] private OptionsManager.OptionKey _key;

        public override int GetOptionValue()
        {
            // The zero fallback is indistinguishable from a stored 0.
            return OptionsManager.Instance != null
                ? OptionsManager.Instance.GetOptionValue_Int(_key)
                : 0;
        }
    }
}
