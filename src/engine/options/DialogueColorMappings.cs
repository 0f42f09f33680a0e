/*
 * Sets the dialog text and background colours from a list of colour pairs, using index 0 to go
 * back to the defaults. Any other index locks both dialog colour keys in ColorProviderManager to
 * the chosen pair. Index 0 unlocks them and runs every active SetKeyedColorAction again.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Colors;
using UnityEngine;

namespace Norvonor.LPEngine.Options
{
    public class DialogueColorMappings : MonoBehaviour
    {
        [System.Serializable]
        public class TwoColorMapping
        {
            public Color TextColor = Color.white;
            public Color BgColor = Color.black;
        }
        
        [Header("Array Item 0 is saved for default!")]
        [SerializeField] private TwoColorMapping[] _mappings;
        
        public void ApplyMapping(int index)
        {
            if (index == 0)
            {
                // Without a ColorProviderManager, index 0 only returns.
                if(ColorProviderManager.Instance != null)
                {
                    ColorProviderManager.Instance.UnlockColor(ColorKey.DialogBackground);
                    ColorProviderManager.Instance.UnlockColor(ColorKey.DialogText);

                    // The actions run again after the unlock, so they can apply their colours to
                    // the unlocked dialog keys.
                    var setColActions = FindObjectsOfType<SetKeyedColorAction>();

                    foreach (var act in setColActions)
                    {
                        act.DoAction();
                    }
                }

                return;
            }
            
            // Out-of-range indices are clamped: 7 with four mappings uses entry 3, and -1 uses
            // entry 0 as a locked colour instead of unlocking.
            var clampedIndex = Mathf.Clamp(index, 0, _mappings.Length - 1);
            
            var mapping = _mappings[clampedIndex];
            
            if(ColorProviderManager.Instance != null)
            {
                ColorProviderManager.Instance.LockColor(ColorKey.DialogBackground, mapping.BgColor);
                ColorProviderManager.Instance.LockColor(ColorKey.DialogText, mapping.TextColor);
            }
        }
    }
}
