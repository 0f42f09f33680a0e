/*
 * Returns a factor from a forward ray against layer 14: 1 when nothing is hit, falling toward 0 as
 * the origin nears a boundary head-on.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class BoundaryColliderCaster : MonoBehaviour
    {
        [SerializeField]
        private float _castDistance = 1f;
        private int _layer = 1 << 14;
        
        [SerializeField]
        private Transform _castOrigin;

        [SerializeField]
        private AnimationCurve _pushBackCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

        public float DoCast()
        {
			var forward = _castOrigin.forward.normalized;
            if (Physics.Raycast(_castOrigin.position, forward, out var hit, _castDistance, _layer))
            {
                var dot = -Vector3.Dot(forward, hit.normal);
                // E.g. a hit 0.25 along a 1-unit cast, facing it directly: distDelta 0.75 times
                // dot 1 on the linear curve gives push 0.75, so 0.25 is returned.
                var distDelta = 1f - (hit.distance / _castDistance);

                var push = _pushBackCurve.Evaluate(distDelta * dot);
                push = 1f - push;
                return push;
            }

            return 1f;
        }
    }
}
