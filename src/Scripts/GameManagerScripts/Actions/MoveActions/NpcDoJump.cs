/*
 * Makes the referenced NPC motor perform a jump when the action fires.
 */
using UnityEngine;
using Norvonor.LPEngine.Npcs;
using Norvonor.LPEngine.Sounds;

namespace Norvonor.LPEngine.Actions
{
    public class NpcDoJump : BaseAction
    {
        [SerializeField]
        private NpcMotor _npc;

        public override void DoAction()
        {
            _npc.DoJump();
        }
    }
}
