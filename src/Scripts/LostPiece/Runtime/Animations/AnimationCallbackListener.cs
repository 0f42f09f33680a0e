/*
 * Runs a BaseAction when the default clip of an Animation component finishes. Populate stores the
 * action and adds an AnimationEvent at the clip's full length that names E_OnAnimationComplete.
 * Unity calls that method by name on components of the Animation's GameObject.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Animations
{
    public class AnimationCallbackListener : MonoBehaviour
    {
        private BaseAction _onAnimationComplete;

        public void Populate(BaseAction onAnimationComplete, Animation clip)
        {
            SetOnAnimationComplete(onAnimationComplete);
            AddEventToClip(clip);
        }
        
        private void SetOnAnimationComplete(BaseAction onAnimationComplete)
        {
            _onAnimationComplete = onAnimationComplete;
        }

        private void AddEventToClip(Animation clip)
        {
            var length = clip.clip.length;

            var animEvent = new AnimationEvent()
            {
                time = length,
                functionName = "E_OnAnimationComplete"
            };
            clip.clip.AddEvent(animEvent);
        }

        private void E_OnAnimationComplete()
        {
            // A null action makes the event do nothing.
            if (_onAnimationComplete != null)
            {
                _onAnimationComplete.DoAction();
            }
        }
    }
}
