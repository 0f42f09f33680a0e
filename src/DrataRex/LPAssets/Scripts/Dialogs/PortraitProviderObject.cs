/*
 * Asset listing portrait entries. Init builds a dictionary from lower-cased character name to
 * sprite, keeping the first of any names that collide and logging a warning for the rest.
 * GetSprite lower-cases the requested name, lets DialogNameMappings replace it with another name,
 * then looks it up. Init must be called before GetSprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    [CreateAssetMenu(fileName = "PortraitProvider", menuName = "Norvonor/ScriptableObjects/PortraitProviderObject", order = 1)]
    public class PortraitProviderObject : ScriptableObject
    {
        public PortraitProvider[] AllPortraits;

        Dictionary<string, Sprite> _portraitDictionary;
        public void Init()
        {
            _portraitDictionary = new Dictionary<string, Sprite>();
            foreach (var provider in AllPortraits)
            {
                // Names differing only in case collide, so "Bob" and "bob" keep the first sprite
                // listed.
                var key = provider.CharacterName.ToLower();
                if (!_portraitDictionary.ContainsKey(key))
                {
                    _portraitDictionary.Add(key, provider.PortraitSprite);   
                }
                else
                {
                    Debug.LogWarningFormat("Duplicate Portrait Key: {0}", provider.CharacterName);
                }
            }
        }

        public bool GetSprite(string key, out Sprite sprite)
        {
            var fetchKey = key.ToLower();

            // A mapped name replaces the lower-cased key as returned and is not lower-cased again.
            if (DialogNameMappings.GetMapping(fetchKey, out var mapping))
            {
                fetchKey = mapping;
            }
            
            // A miss returns false with a null sprite, and the caller then hides the portrait
            // image.
            if (_portraitDictionary.ContainsKey(fetchKey))
            {
                sprite = _portraitDictionary[fetchKey];
                return true;
            }

            sprite = null;
            return false;
        } 
    }
}
