/*
 * Action that passes its two clear flags to the TwoPlayerMotor found under the player object,
 * doing nothing if the player or motor is absent.
 */
using UnityEngine;
using Norvonor.LPEngine.Players;

namespace Norvonor.LPEngine.Actions
{
    public class DisconnectPlayerAction : BaseAction
    {
        [SerializeField]
        private bool _clearLeftPlayer;

        [SerializeField]
        private bool _clearRightPlayer;

        public override void DoAction()
        {
            if(GameManager.PLAYER == null)
            {
                return;
            }

            // GetComponentInChildren also searches the player object itself and its active
            // children.
            var motor = GameManager.PLAYER.GetComponentInChildren<TwoPlayerMotor>();
            if(motor != null)
            {
                motor.DisconnectPlayer(_clearLeftPlayer, _clearRightPlayer);
            }
        }
    }
}
