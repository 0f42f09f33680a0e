/*
 * Swaps a keyed graphic to a selection color key while selected.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Colors
{
    public class SelectableKeyedColorGraphic : KeyedColorGraphic
    {
 
        [SerializeField] private ColorKey _selectedColorKey = ColorKey.MenuSelection;

        protected override ColorKey ActiveKey => _isSelected ? _selectedColorKey : base.ActiveKey;

        private bool _isSelected;
        
        /// <summary>
        /// The flag is set before RefreshColor so the refresh reads the new ActiveKey.
        /// </summary>
        public void OnSelect()
        {
            _isSelected = true;
            RefreshColor();
        }

        public void OnDeselect()
        {
            _isSelected = false;
            RefreshColor();
        }
    }
}
