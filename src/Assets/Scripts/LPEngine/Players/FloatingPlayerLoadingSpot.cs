using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class FloatingPlayerLoadingSpot : BasePlayerLoadingSpot
    {
        [SerializeField] private string _spotKey;

        public override string Key => _spotKey;

        public override void LoadInPlayer( BasePlayerAndCameraSingleton playerAndCamera )
        {
            Transform playerTransform = transform;
            playerAndCamera.SetPositionAndRotation( playerTransform.position, playerTransform.rotation );
        }
    }
}
