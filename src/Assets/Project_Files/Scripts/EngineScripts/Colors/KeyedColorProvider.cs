/*
 * Maps each ColorKey to a color, seeding the map lazily from the inspector fields on the first
 * GetColor or SetColor call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Colors
{
    public class KeyedColorProvider : MonoBehaviour
    {
        [SerializeField] private Color _dialogTextColor = Color.white;
        [SerializeField] private Color _dialogBgColor = Color.black;
        [SerializeField] private Color _menuBgColor = Color.red;
        [SerializeField] private Color _menuFgColor = Color.yellow;
        [SerializeField] private Color _menuSelectionColor = Color.blue;
        private Color _hidden = Color.clear;
        
        private Dictionary<ColorKey, Color> _colorDict;

        /// <summary>
        /// Values are copied when the map is built, so inspector changes after that point are not
        /// seen.
        /// </summary>
        private void InitDict()
        {
            _colorDict = new Dictionary<ColorKey, Color>
            {
                {ColorKey.DialogText, _dialogTextColor},
                {ColorKey.DialogBackground, _dialogBgColor},
                {ColorKey.MenuBackground, _menuBgColor},
                {ColorKey.MenuForeground, _menuFgColor},
                {ColorKey.MenuSelection, _menuSelectionColor},
                {ColorKey.Hidden, _hidden}
            };
            
        }
        
        public Color GetColor(ColorKey key)
        {
            if(_colorDict == null) InitDict();
            if (_colorDict.ContainsKey(key)) return _colorDict[key];
            // Magenta marks a key with no entry.
            return Color.magenta;
        }

        /// <summary>
        /// Only the map changes; the serialized fields keep their values, and an unknown key is
        /// added.
        /// </summary>
        public void SetColor(ColorKey key, Color color)
        {
            if (_colorDict == null) InitDict();
            if (!_colorDict.ContainsKey(key))
            {
                _colorDict.Add(key, color);
            }

            _colorDict[key] = color;
        }
    }
}
