/*
 * Finds an active TentDoorController when the action fires and sets its left and right lock
 * states, doing nothing if none is found.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetTentDoorStateAction : BaseAction
    {
        [SerializeField]
        private bool _isLeftDoorLocked;
        [SerializeField]
        private bool _isRightDoorLocked;

        public override void DoAction()
        {
            var controller = FindObjectOfType<TentDoorController>();
            if (controller != null)
            {
                controller.SetDoorState(_isLeftDoorLocked, _isRightDoorLocked);
            }
        }
    }
}
