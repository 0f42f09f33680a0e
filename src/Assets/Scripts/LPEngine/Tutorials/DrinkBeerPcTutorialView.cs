/*
 * Drives the drink tutorial prompt from the layer-weight ambient animation controller found under
 * the player. The prompt is shown only while that animation is available, and each frame spent in
 * the animation counts as a completion.
 */
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class DrinkBeerPcTutorialView : PcTutorialView
    {
        private LayerWeightAmbientPlayerAnimationController _ambientPlayerAnimationController = null;

        public override void ShowTutorial(Inputs.InputManagerHub.InputStyles style, System.Action onTutorialCompleted)
        {
            if (GameManager.PLAYER != null && GameManager.PLAYER.Player != null)
            {
                // The lookup runs before the base call, so the first frame of the update loop
                // already sees the controller. If there is no player, the field keeps whatever
                // value it had before.
                _ambientPlayerAnimationController = GameManager.PLAYER.Player.GetComponentInChildren<LayerWeightAmbientPlayerAnimationController>();
            }

            base.ShowTutorial(style, onTutorialCompleted);
        }

        protected override bool InternalShouldShow()
        {
           return _ambientPlayerAnimationController != null && _ambientPlayerAnimationController.AmbientAnimationAvailable();
        }

        protected override bool IsTutorialCompleted()
        {
            if (_ambientPlayerAnimationController == null || _ambientPlayerAnimationController.InAnimation)
            {
                return true;
            }

            return false;
        }
    }
}
