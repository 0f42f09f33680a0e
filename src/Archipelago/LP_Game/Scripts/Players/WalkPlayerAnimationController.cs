/*
 * Extends the walk animation controller with a slope state: after the base update, it samples the
 * ground slope a short distance ahead and writes -1, 0 or 1 to an animator integer.
 */
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class WithDownhillWalkPlayerAnimationController : PlayerAnimationController
    {
        private const           string WALKING_SLOPE_STATE_PARAM_NAME = "walkingSlopeState";
        private static readonly int    _walkingSlopeState            = Animator.StringToHash(WALKING_SLOPE_STATE_PARAM_NAME);

        [SerializeField]
        private WalkingSlopeProvider _slopeProvider;
        
        [SerializeField]
        private float _upSlopeThreshold   = -3f;
        [SerializeField]
        private float _downSlopeThreshold =  3f;

        public override void StateProcessed(PlayerStateObj obj)
        {
            base.StateProcessed(obj);
            var walkingSlopeState   = 0;
            // Samples 0.2 units ahead; the angle is positive when the ground ahead is lower, e.g.
            // 5 exceeds the default 3 and gives -1 (downhill), while -5 gives 1.
            var slope               = _slopeProvider.GetSlope(0.2f);
            if (slope > _downSlopeThreshold) // Downhill
            {
                walkingSlopeState   = -1;
            }
            else if (slope < _upSlopeThreshold) // Uphill
            {
                walkingSlopeState = 1;
            }

            _animator.SetInteger(_walkingSlopeState, walkingSlopeState);
        }
    }
}
