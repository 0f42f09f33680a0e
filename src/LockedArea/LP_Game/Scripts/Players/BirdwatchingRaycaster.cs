/*
 * Casts a ray up to 100 units from the origin against layer 18 and reports whether the hit
 * BirdwatchingInfo is ready; it remembers the last hit so that one's look timer is cleared once
 * the gaze leaves it.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class BirdwatchingRaycaster : MonoBehaviour
    {
        [SerializeField]
        private Transform _rayCastOrigin;

        private int _layerMask = 1 << 18;
        
        private BirdwatchingInfo _cachedInfo;
        
        public bool LookForBirds(out BirdwatchingInfo info)
        {
            info = null;
			if (Physics.Raycast(_rayCastOrigin.position, _rayCastOrigin.forward, out RaycastHit hit, 100f, _layerMask))
			{
                var newInfo = hit.collider.GetComponent<BirdwatchingInfo>();
                info        = newInfo;
                // Switching to another target resets the old one's timer, so look time never
                // carries over between objects.
                if (newInfo != _cachedInfo && _cachedInfo != null)
                {
                    _cachedInfo.ClearTimer();
                }

                _cachedInfo = newInfo;
                if (newInfo != null)
                {
                    return newInfo.GetInfo();
                }
			} // If we stopped looking at something clear the state of our cached bird.
            else if (_cachedInfo != null)
            {
                _cachedInfo.ClearTimer();
                _cachedInfo = null;
            }

            info = null;
            return false;
        }
    }
}
