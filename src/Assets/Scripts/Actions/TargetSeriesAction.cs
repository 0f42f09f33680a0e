/*
 * Action that walks an ITargetUser through a list of targets one after another, then runs an
 * optional final action. Each target is set with SetNextTarget as its reached callback, so
 * reaching one target hands out the next. Calling DoAction again restarts the series from the
 * first target.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class TargetSeriesAction : BaseAction
    {
        [Tooltip("GameObject must have a Component that implements the ITargetUser interface!")]
        [SerializeField]
        private GameObject _iTargetUser;

        [SerializeField]
        private Transform[] _targetSeries;

        [SerializeField]
        private BaseAction _onFinalTargetReachedAction;

        private int _index = 0;
        private ITargetUser _targetUser;


        public override void DoAction()
        {
            _index = 0;
            var targetUser = _iTargetUser.GetComponent<ITargetUser>();
            if (targetUser != null)
            {
                _targetUser = targetUser;
                SetNextTarget();
            }
            else
            {
                Debug.LogWarningFormat("GameObject: {0} Does Not Have A Component Which Implements ITargetUser!", _iTargetUser);
            }
        }

        private void SetNextTarget()
        {
            // Example with two targets: index 0 sets the first, reaching it sets the second and
            // index becomes 2, and reaching that fails this test and fires the final action. An
            // empty series fires it at once.
            if(_index < _targetSeries.Length)
            {
                var nextTarget = _targetSeries[_index];
                _targetUser?.SetTarget(nextTarget, SetNextTarget);
                // Advanced right after handing over the target, so the reached callback, when it
                // later fires, reads the next slot.
                _index++;
            }
            else
            {
                OnTargetReached();
            }
        }

        private void OnTargetReached()
        {
            if (_onFinalTargetReachedAction != null)
            {
                _onFinalTargetReachedAction.DoAction();
            }
        }
    }
}
