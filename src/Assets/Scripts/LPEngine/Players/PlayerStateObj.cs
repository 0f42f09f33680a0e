/*
 * Per-frame snapshot of the player's movement, filled by PlayerMotor.ProcessState and passed to
 * its listeners.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class PlayerStateObj
    {
        public Vector2 InputDirection;
        public float   LateralSpeed;
        public bool    IsSprinting;
        public float   AnimationSpeedMod    = 1f;
        public bool    QuickTurnFlag;
        public float   QuickTurnT;
        public int     QuickTurnDirection;
    }
}
