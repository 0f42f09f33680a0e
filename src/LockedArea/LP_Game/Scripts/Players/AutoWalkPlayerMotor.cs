/*
 * Motor that can take over movement for a set time: while auto-walk runs, each frame moves the
 * player forward at a fixed speed instead of running the base motor's update, and every processed
 * state gets the stored animation speed modifier.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class AutoWalkPlayerMotor : PlayerMotor
    {
        private bool  _autowalkEnabled;
        private float _autowalkDuration;
        private float _autowalkSpeed;
        private float _autowalkAnimationMod;

        public void SetAutoWalk(float duration, float speed, float animationMod)
        {
            _autowalkDuration   = duration;
            _autowalkSpeed      = speed;
            _autowalkAnimationMod = animationMod;
            _autowalkEnabled    = true;
        }
        
        public override PlayerStateObj ProcessState(PlayerStateObj inState)
        {
            var state = base.ProcessState(inState);
            if (_autowalkEnabled)
            {
                state.AnimationSpeedMod = _autowalkAnimationMod;
            }
            return state;
        }

        protected override void UpdateLoop()
        {
            if (_autowalkEnabled)
            {
                _autowalkDuration -= Time.deltaTime;
                // The frame that crosses zero still moves; e.g. 1 second at 60 fps walks about 61
                // frames, then the next UpdateLoop falls back to the base.
                if (_autowalkDuration < 0f)
                {
                    _autowalkEnabled = false;
                }
                
                var direction = new Vector2(0f, 1f * _autowalkSpeed);
                MovePlayer(direction, false, true);
            }
            else
            {
                base.UpdateLoop();
            }
        }
    }
}
