/*
 * Takes a PlayerStateObj and returns a PlayerStateObj as the processed result.
 */
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public interface IPlayerStateProcessor
    {
        public PlayerStateObj ProcessState(PlayerStateObj inState);
    }


}
