/*
 * Passes the given transform to FollowPlayerWithOffsetObject.Create when the action fires.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class FollowPlayerWithSameOffsetAction : BaseAction
    {
        [SerializeField]
        private Transform _objectToFollowPlayer;

        public override void DoAction()
        {
            FollowPlayerWithOffsetObject.Create(_objectToFollowPlayer);
        }
    }
}
