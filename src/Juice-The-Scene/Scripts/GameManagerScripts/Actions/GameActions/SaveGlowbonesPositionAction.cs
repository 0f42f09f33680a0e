/*
 * Records the Glowbones position under the configured index through the game manager.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SaveGlowbonesPositionAction : BaseAction
    {
        [SerializeField]
        private int _positionIndex;

        public override void DoAction()
        {
            GameManager.GAME.SaveGlowbonesPosition(_positionIndex);
        }
    }
}
