/*
 * Completes the quick-turn tutorial when the player's motor reports a quick turn, or by itself
 * after a configured time.
 */
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class QuickTurnPCTutorialView : PcTutorialView
    {
        [SerializeField] private float _selfCompleteTime = 30f;

        private float _selfCompleteTimer = 0;
        private PlayerMotor _motor = null; 

        protected override bool IsTutorialCompleted()
        {
            // The timer runs on every frame of the base loop, even while the prompt is hidden.
            // With the default of 30 seconds, the tutorial completes after about 30 seconds of
            // being shown without any quick turn.
            _selfCompleteTimer += Time.deltaTime;
            if (_selfCompleteTimer > _selfCompleteTime)
            {
                return true;
            }

            if (_motor != null && _motor.IsInQuickTurn)
            {
                return true;
            }

            return false;
        }

        public override void ShowTutorial(InputManagerHub.InputStyles style, System.Action onTutorialCompleted)
        {
            _selfCompleteTimer = 0;
            // The motor is looked up on the player object itself, not its children, and the
            // self-complete timer restarts each time the tutorial is shown.
            _motor = GameManager.PLAYER.Player.GetComponent<PlayerMotor>();

            base.ShowTutorial(style, onTutorialCompleted);
        }
    }
}
