/*
 * Steps the player a fixed distance toward a target, snaps the result onto the ground below, and
 * keeps the player's rotation.
 */
using UnityEngine;
using Norvonor.LPEngine.Players;


namespace Norvonor.LPEngine.Actions
{
    public class MovePlayerTowardAction : BaseAction
    {
        [SerializeField] private Transform _target;
        [SerializeField] private float _distance = 1f;

        public override void DoAction()
        {
            BasePlayerAndCameraSingleton player = GameManager.PLAYER;
            if (player == null || player.Player == null)
            {
                return;
            }

            Transform target = _target;
            Transform current = player.Player.transform;
            Vector3 currentPosition = current.position;
            Quaternion currentRotation = current.rotation;
            var ray = new Ray(currentPosition, target.position - currentPosition);
            // Ray normalizes its direction, so GetPoint moves exactly the set distance, for
            // example 1 m, however far away the target is.
            Vector3 pos = ray.GetPoint(_distance);
            
            var up = Vector3.up * 10f;
            // Casts down from 10 m above across 20 m, so it finds ground up to 10 m above or below
            // the point.
            var raycast = Physics.Raycast(pos + up, Vector3.down, out RaycastHit hit, up.magnitude * 2);
            
            if (raycast)
            {
                // Lifts the player 0.07 m above the hit; with no hit, the unsnapped point is used.
                pos = hit.point + new Vector3(0f, .07f, 0f);
            }
            
            player.SetPositionAndRotation(pos, currentRotation);
        }
    }
}
