/*
 * Base for spots a player can be placed at by key. Each spot registers itself with the
 * loading-spot manager while enabled and removes itself when disabled, and subclasses decide the
 * placement in LoadInPlayer.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public abstract class BasePlayerLoadingSpot : MonoBehaviour, IKeyed
    {
        public abstract string Key { get; }

        public abstract void LoadInPlayer( BasePlayerAndCameraSingleton playerAndCamera );

        /// <summary>
        /// Repeats the registration; RegisterLoadingSpot overwrites by key, so doing it twice still
        /// leaves one entry.
        /// </summary>
        private void Start()
        {
            OnEnable();
        }

        private void OnEnable()
        {
            // Skipped quietly when either manager is absent, so a spot used outside a running game
            // does not throw.
            if ( GameManager.GAME != null && GameManager.LOADINGSPOT != null )
            {
                GameManager.LOADINGSPOT.RegisterLoadingSpot( Key, this );
            }
        }

        private void OnDisable()
        {
            if ( GameManager.GAME != null && GameManager.LOADINGSPOT != null )
            {
                GameManager.LOADINGSPOT.DeregisterLoadingSpot( Key, this );
            }
        }
    }
}
