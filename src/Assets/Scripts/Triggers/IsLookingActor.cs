/*
 * Casts a ray each frame from _lookCastOrigin along its forward against one layer and tracks the
 * single looked-at object it rests on. OnIsLookedAt fires once when a new object is hit within its
 * MaxDistance, and OnIsLookedAway once when the ray misses, hits another collider, or the hit
 * moves beyond that distance.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class IsLookingActor : MonoBehaviour
    {

        [SerializeField]
        private Transform _lookCastOrigin;

        [SerializeField]
        private float _lookDistance;

        /// <summary>
        /// A layer index, not a mask; Start turns it into a single-bit mask, so layer 8 gives 1
        /// &lt;&lt; 8 = 256.
        /// </summary>
        [SerializeField]
        private int _lookAtLayer;

        private int _lookAtLayerMask;

        private Collider _cachedCollider;

        private BaseIsLookedAtObj _cachedLookObj;

        private void Start()
        {
            _lookAtLayerMask = 1 << _lookAtLayer;
        }

        private void Update()
        {
            if (Physics.Raycast(_lookCastOrigin.position, _lookCastOrigin.forward, out RaycastHit hit, _lookDistance, _lookAtLayerMask))
            {
                var hitDistance = hit.distance;

                // Moving out of range ends the look even on the same collider; clearing the cached
                // collider makes the next frame re-check it, so coming back within range starts a
                // new look.
                if (_cachedLookObj != null && _cachedLookObj.MaxDistance < hitDistance)
                {
                    _cachedLookObj.OnIsLookedAway();
                    _cachedCollider = null;
                    _cachedLookObj = null;
                }

                if (_cachedCollider != hit.collider)
                {
                    var lookObj = hit.collider.GetComponent<BaseIsLookedAtObj>();

                    if (lookObj != null)
                    {
                        if (_cachedLookObj != null)
                        {
                            _cachedLookObj.OnIsLookedAway();
                            _cachedCollider = null;
                            _cachedLookObj = null;
                        }

                        // Strict test: a look starts only below MaxDistance, e.g. at 0.8 with
                        // MaxDistance 1, while an existing look ends only once the hit is beyond
                        // it.
                        if (hitDistance < lookObj.MaxDistance)
                        {
                            _cachedLookObj = lookObj;
                            _cachedCollider = hit.collider;
                            lookObj.OnIsLookedAt();
                        }
                    }
                    else if (_cachedLookObj != null)
                    {
                        _cachedLookObj.OnIsLookedAway();
                        _cachedCollider = null;
                        _cachedLookObj = null;
                    }
                }
            }
            else
            {
                _cachedCollider = null;
                if (_cachedLookObj != null)
                {
                    _cachedLookObj.OnIsLookedAway();
                    _cachedLookObj = null;
                }
            }
        }
    }
}
