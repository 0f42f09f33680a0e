/*
 * Action that gives a Transform to an ITargetUser component on a chosen GameObject and runs an
 * optional action once that user reports the target reached.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetTargetAction : BaseAction
    {
        [Tooltip("GameObject must have a Component that implements the ITargetUser interface!")]
        [SerializeField]
        private GameObject _iTargetUser;

        [SerializeField]
        private Transform _newTarget;

        [SerializeField]
        private BaseAction _onTargetReachedAction;

        public override void DoAction()
        {
            // The component is looked up on every call, so a change of component on the GameObject
            // takes effect on the next run.
            var targetUser = _iTargetUser.GetComponent<ITargetUser>();
            if (targetUser != null)
            {
                targetUser.SetTarget(_newTarget, OnTargetReached);
            }
            else
            {
                Debug.LogWarningFormat("GameObject: {0} Does Not Have A Component Which Implements ITargetUser!", _iTargetUser);
            }
        }

        private void OnTargetReached()
        {
            if(_onTargetReachedAction != null)
            {
                _onTargetReachedAction.DoAction();
            }
        }
    }
}
