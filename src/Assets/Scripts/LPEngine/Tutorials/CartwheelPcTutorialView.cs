/*
 * Drives the cartwheel tutorial prompt. When shown, it looks up the cartwheel ambient animation
 * controller under the player. The prompt is shown only while that controller reports its ambient
 * animation as available, and each frame the controller is in its animation counts as a
 * completion.
 */
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class CartwheelPcTutorialView : PcTutorialView
    {
        private CartwheelAmbientPlayerAnimationController _cartwheelController = null;

        protected override bool InternalShouldShow()
        {
            // We can't cartwheel if this value is not true
            return _cartwheelController != null && _cartwheelController.AmbientAnimationAvailable();
        }

        public override void ShowTutorial(Inputs.InputManagerHub.InputStyles style, System.Action onTutorialCompleted)
        {
            if (GameManager.PLAYER != null && GameManager.PLAYER.Player != null)
            {
                _cartwheelController = GameManager.PLAYER.Player.GetComponentInChildren<CartwheelAmbientPlayerAnimationController>();
            }

            base.ShowTutorial(style, onTutorialCompleted);
        }

        protected override bool IsTutorialCompleted()
        {
            // A missing controller counts as completed, so the tutorial cannot wait forever on a
            // player without one.
            if (_cartwheelController == null || _cartwheelController.InAnimation)
            {
                return true;
            }
            return false;
        }
    }
}
