/*
 * Measures the ground's pitch ahead of an origin by casting two downward rays against one layer,
 * at the origin and at a set distance along its forward.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class WalkingSlopeProvider : MonoBehaviour
    {
        [SerializeField]
        private Transform _checkOrigin;

        [SerializeField]
        private int _groundLayer;

        private float _maxDistance = 10f;

        private int _groundLayerMask;

        private void Awake()
        {
            // _groundLayer is a layer index, turned into a mask once; e.g. 8 becomes 256.
            _groundLayerMask = (1 << _groundLayer);
        }

        public float GetSlope(float checkLength)
        {
            var origin      = _checkOrigin.position;
            var checkPos    = origin + _checkOrigin.forward * checkLength;

            var l1 = Physics.Raycast(origin,    Vector3.down * _maxDistance, out var h1, _maxDistance, _groundLayerMask);
            var l2 = Physics.Raycast(checkPos,  Vector3.down * _maxDistance, out var h2, _maxDistance, _groundLayerMask);
            
            if (l1 && l2)
            {
                var diff = h2.point - h1.point;
                // Angle between forward and the line joining the hits, measured about the origin's
                // right axis; 0 when either ray misses within 10 units.
                return Vector3.SignedAngle(_checkOrigin.forward, diff, _checkOrigin.right);
            }

            return 0f;
        }
    }
}
