/*
 * Runs its actions after a random delay between the min and max values and ignores calls while a
 * delay is in progress.
 */
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class DelayedRandomLengthAction : BaseAction
    {
        [SerializeField]
        private float _minDelay;
        [SerializeField]
        private float _maxDelay;
        [SerializeField]
        private BaseAction[] _actionsAfterDelay;

        private bool _coroActive;

        private void OnDisable()
        {
            // Deactivating the object stops the coroutine before it can reset the flag. The flag
            // is therefore reset here; otherwise later calls would be ignored.
            _coroActive = false;
        }

        public override void DoAction()
        {
            if (_coroActive) return;
            StartCoroutine(C_DelayAction());
        }

        private IEnumerator C_DelayAction()
        {
            _coroActive = true;
            float delay = Random.Range(_minDelay, _maxDelay);
            yield return new WaitForSeconds(delay);
            foreach (var action in _actionsAfterDelay)
            {
                action.DoAction();
            }
            _coroActive = false;
        }
    }
}
