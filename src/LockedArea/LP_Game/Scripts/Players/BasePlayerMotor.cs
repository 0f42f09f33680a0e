/*
 * Abstract motor stage of the player state pipeline; it exposes its CharacterController and can
 * load a state copied from another player.
 */
using Norvonor.LPEngine.SceneState;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public abstract class BasePlayerMotor : MonoBehaviour, IPlayerStateProcessor
    {
        public abstract CharacterController Controller { get; }
        
        public abstract PlayerStateObj ProcessState(PlayerStateObj inState);
        public abstract void LoadPlayerStateObj(PlayerStateObj state);
    }
}
