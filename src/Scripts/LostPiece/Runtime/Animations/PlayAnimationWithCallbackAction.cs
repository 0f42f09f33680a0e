/*
 * Action that plays an Animation. The first time it runs, it attaches an AnimationCallbackListener
 * to the Animation's object so _onAnimationComplete fires when the clip ends.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Animations
{
    public class PlayAnimationWithCallbackAction : BaseAction
    {
        [SerializeField] private Animation _clip;
        [SerializeField] private BaseAction _onAnimationComplete;

        private AnimationCallbackListener _animationCallbackListener;
        private bool _isInitialized;
        
        private void Initialize()
        {
            _animationCallbackListener = _clip.gameObject.AddComponent<AnimationCallbackListener>();
            _animationCallbackListener.Populate(_onAnimationComplete, _clip);
            _isInitialized = true;
        }
        
        public override void DoAction()
        {
            // Setup waits for the first call and is guarded, so only one listener and one end
            // event are added.
            if (!_isInitialized)
            {
                Initialize();
            }
            PlayClip();
        }

        private void PlayClip()
        {
            _clip.Play();
        }
    }
}
