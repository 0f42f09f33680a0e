/*
 * Snaps one transform to another's world position and rotation in a single step, leaving scale
 * unchanged.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SendTransformToOtherTransform : BaseAction
    {
        [SerializeField]
        private Transform _objToSend;
        [SerializeField]
        private Transform _sentToObj;

        public override void DoAction()
        {
            _objToSend.position = _sentToObj.position;
            _objToSend.rotation = _sentToObj.rotation;
        }
    }
}
