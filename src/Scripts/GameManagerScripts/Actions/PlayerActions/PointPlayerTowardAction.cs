/*
 * Turns the player to face a target on the horizontal plane only, keeping the player's position.
 */
using UnityEngine;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Actions
{
    public class PointPlayerTowardAction : BaseAction
    {
        [SerializeField]
        private Transform _pointTarget;

        public override void DoAction()
        {
            if (GameManager.PLAYER == null || GameManager.PLAYER.Player == null)
            {
                return;
            }

            var playerTransform = GameManager.PLAYER.Player.transform;
            Vector2 origin = playerTransform.position.XZ();
            Vector2 target = _pointTarget.position.XZ();

            var difference = target - origin;
            // The 2D difference goes into x and z with y set to zero, so the turn is a yaw only.
            var direction = new Vector3(difference.x, 0, difference.y);
            // For example, a difference of (1, 0) gives the direction (1, 0, 0), which is a 90
            // degree turn about Y from forward.
            var endingRotation = Quaternion.FromToRotation(Vector3.forward, direction);

            GameManager.PLAYER.SetPositionAndRotation(playerTransform.position, endingRotation);
        }
    }
}
