/*
 * Moves the active player to a target object's position and rotation, snapping down to ground
 * found within 1 unit below it.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class SendPlayerToGameObjectAction : BaseAction
    {
        [SerializeField] private GameObject _targetObject;
        
        public override void DoAction()
        {
            SendPlayerToObject();
        }

        private void SendPlayerToObject()
        {
            var pcs = GameManager.PLAYER;

            var targetPos = _targetObject.transform.position;

            // Example: a target at height 5 over ground at 4.4 gives 4.47; with no hit in range,
            // the target's own position is used.
            if (Physics.Raycast(_targetObject.transform.position, Vector3.down, out RaycastHit hit, 1f))
            {
                //Checking for ground
                targetPos = hit.point + Vector3.up * 0.07f;
            }
            
            pcs.SetPositionAndRotation(targetPos, _targetObject.transform.rotation);
        }
    }
}
