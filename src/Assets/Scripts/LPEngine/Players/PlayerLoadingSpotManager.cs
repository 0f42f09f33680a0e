/*
 * Maps keys to loading spots so the player can be placed by name. The most recent registration for
 * a key wins, and a spot can remove only the entry that still points to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class PlayerLoadingSpotManager : MonoBehaviour
    {
        private Dictionary< string, BasePlayerLoadingSpot > _loadingSpotDict =
            new Dictionary< string, BasePlayerLoadingSpot >();

        public BasePlayerLoadingSpot GetLoadingSpot( string key )
        {
            // Returns null for an unknown key.
            return _loadingSpotDict.ContainsKey( key ) ? _loadingSpotDict[ key ] : null;
        }

        public void RegisterLoadingSpot( string key, BasePlayerLoadingSpot spot )
        {
            if ( !_loadingSpotDict.ContainsKey( key ) )
            {
                _loadingSpotDict.Add( key, spot );
            }
            else
            {
                _loadingSpotDict[ key ] = spot;
            }
        }

        public void DeregisterLoadingSpot( string key, BasePlayerLoadingSpot spot )
        {
            // The identity check keeps a disabled spot from removing another spot that has since
            // registered under the same key.
            if ( _loadingSpotDict.ContainsKey( key ) && _loadingSpotDict[ key ] == spot )
            {
                _loadingSpotDict.Remove( key );
            }
        }
    }
}
