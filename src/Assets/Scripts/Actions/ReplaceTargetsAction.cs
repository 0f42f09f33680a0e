/*
 * Action that hands two local positions to the TwoPlayerMotor under the player, through its
 * MoveTargets call.
 */
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class ReplaceTargetsAction : BaseAction
    {
        [SerializeField]
        private Vector3 _leftTargetLocalPosition;

        [SerializeField]
        private Vector3 _rightTargetLocalPosition;

        public override void DoAction()
        {
            // Without a player object there is nothing to search, so the action silently does
            // nothing.
            if(GameManager.PLAYER == null)
            {
                return;
            }

            var motor = GameManager.PLAYER.GetComponentInChildren<TwoPlayerMotor>();
            if(motor != null)
            {
                motor.MoveTargets(_leftTargetLocalPosition, _rightTargetLocalPosition);
            }
        }
    }
}
