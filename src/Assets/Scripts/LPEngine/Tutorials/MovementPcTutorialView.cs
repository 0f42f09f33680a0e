/*
 * Completes the movement tutorial once raw movement input has been held for a configured total
 * time.
 */
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class MovementPcTutorialView : PcTutorialView
    {
        [SerializeField] private float _movementTimeUntilComplete = 1f;
        private float _movementTimer = 0;

        public override void ShowTutorial(Inputs.InputManagerHub.InputStyles style, System.Action onTutorialCompleted)
        {
            // The timer is reset here, so a re-shown tutorial needs the full movement time again.
            _movementTimer = 0;

            base.ShowTutorial(style, onTutorialCompleted);
        }

        protected override bool IsTutorialCompleted()
        {
            float horiz = GameManager.INPUT.GetHorizontalRaw();
            float vert = GameManager.INPUT.GetVerticalRaw();

            // Only frames with nonzero raw input add time. The timer is not reset when input
            // stops, so with the default of 1 second, two half-second presses also complete it.
            if (horiz.Abs() > 0 || vert.Abs() > 0)
            {
                _movementTimer += Time.deltaTime;
            }

            if (_movementTimer >= _movementTimeUntilComplete)
            {
                _movementTimer = 0;
                return true;
            }

            return false;
        }
    }
}
