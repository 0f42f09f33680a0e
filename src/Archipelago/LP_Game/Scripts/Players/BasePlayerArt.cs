/*
 * Abstract art stage of the player's per-frame state pipeline, implemented by subclasses.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public abstract class BasePlayerArt : MonoBehaviour, IPlayerStateProcessor
    {
        public abstract PlayerStateObj ProcessState(PlayerStateObj inState);
    }
}
