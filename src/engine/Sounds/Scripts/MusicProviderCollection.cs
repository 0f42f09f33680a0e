/*
 * Asset that holds music providers and indexes them by key to load music objects on demand.
 * Initialize must run before Load, because it builds the lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Sounds
{
    [CreateAssetMenu(
         fileName = "MPC",
         menuName = "Norvonor/ScriptableObjects/Music/MusicProviderCollection",
         order = 1
     )]
    public class MusicProviderCollection : ScriptableObject
    {
        public BaseMusicProvider[] MusicProviders;
        private Dictionary<string, BaseMusicProvider> _providerDict;

        public void Initialize()
        {
            _providerDict = new Dictionary<string, BaseMusicProvider>();

            foreach (var provider in MusicProviders)
            {
                // The first provider for a key wins; later duplicates are ignored.
                if (!_providerDict.ContainsKey(provider.Key))
                {
                    _providerDict.Add(provider.Key, provider);
                }
            }
        }

        /// <summary>
        /// An unknown key does nothing, so onLoaded is never called.
        /// </summary>
        public void Load(string key, System.Action<BaseMusicObject> onLoaded)
        {
            if (_providerDict.ContainsKey(key))
            {
                _providerDict[key].Load(key, onLoaded);
            }
        }
    }
}
