/*
 * Places the player at this spot's exact position and rotation with no ground probe, so the player
 * can be left floating in the air.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class FloatingPlayerLoadingSpot : BasePlayerLoadingSpot
    {
        [SerializeField] private string _spotKey;

        public override string Key => _spotKey;

        public override void LoadInPlayer( BasePlayerAndCameraSingleton playerAndCamera )
        {
            Transform spotTransform = transform;
            playerAndCamera.SetPositionAndRotation( spotTransform.position, spotTransform.rotation );
        }
    }
}
