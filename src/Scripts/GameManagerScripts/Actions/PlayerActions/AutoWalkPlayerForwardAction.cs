/*
 * Starts an auto-walk on the current player, passing duration, speed and an animation modifier to
 * its AutoWalkPlayerMotor. It returns quietly when there is no player manager, player or motor.
 */
using UnityEngine;
using Norvonor.LPEngine.Players;
namespace Norvonor.LPEngine.Actions
{
    public class AutoWalkPlayerForwardAction : BaseAction
    {
        [SerializeField] private float _autowalkDuration;
        [SerializeField] private float _autowalkSpeed;

        [SerializeField]
        private float _animationMod = 1f;
        
        public override void DoAction()
        {
            if (GameManager.PLAYER == null || GameManager.PLAYER.Player == null)
            {
                return;
            }

            // The motor must be on the player's own object, because GetComponent does not search
            // children.
            var autoWalkMotor = GameManager.PLAYER.Player.GetComponent<AutoWalkPlayerMotor>();
            
            if (autoWalkMotor == null)
            {
                return;
            }

            autoWalkMotor.SetAutoWalk(_autowalkDuration, _autowalkSpeed, _animationMod);
        }
    }
}
