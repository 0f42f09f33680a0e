/*
 * Places the player just above the ground under this spot. A ray is cast down at most one unit; on
 * a hit, the player is placed 0.07 above the hit point, and otherwise at the spot's own position.
 * Rotation always comes from the spot.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class PlayerLoadingSpot : BasePlayerLoadingSpot
    {
        [SerializeField] private string _spotKey;

        public override string Key => _spotKey;

        public override void LoadInPlayer( BasePlayerAndCameraSingleton playerAndCamera )
        {
            //do a raycast to get ideal position
            var idealPos = transform.position;
            RaycastHit hitInfo;
            // Example: a spot at y 1.5 over a floor at y 1.0 hits at distance 0.5, giving y 1.07;
            // a floor at y 0.3 is out of range, so y stays 1.5.
            if ( Physics.Raycast( transform.position, Vector3.down, out hitInfo, 1f ) )
            {
                idealPos = hitInfo.point + Vector3.up * .07f;
            }

            playerAndCamera.SetPositionAndRotation( idealPos, transform.rotation );
        }
    }
}
