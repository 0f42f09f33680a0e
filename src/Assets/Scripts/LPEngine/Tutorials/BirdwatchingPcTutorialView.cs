/*
 * PC tutorial for birdwatching. Each show looks up the birdwatching animation controller on the
 * current player before the base show runs. The tutorial should show only when that controller
 * exists and its ambient animation is available. It counts as completed once the player is
 * birdwatching.
 */
using System;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.Players;

namespace Norvonor.LPEngine.Tutorials
{
    public class BirdwatchingPcTutorialView : PcTutorialView
    {
        private BirdwatchingAmbientAnimationController _controller;

        public override void ShowTutorial(InputManagerHub.InputStyles style, Action onTutorialCompleted)
        {
            if (GameManager.PLAYER != null && GameManager.PLAYER.Player != null)
            {
                _controller = GameManager.PLAYER.Player.GetComponentInChildren<BirdwatchingAmbientAnimationController>();
            }
            
            base.ShowTutorial(style, onTutorialCompleted);
        }

        protected override bool InternalShouldShow()
        {
            return _controller != null && _controller.AmbientAnimationAvailable();
        }

        protected override bool IsTutorialCompleted()
        {
            if (_controller != null && _controller.IsBirdwatching)
            {
                return true;
            }

            return false;
        }
    }
}
