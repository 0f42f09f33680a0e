/*
 * Moves an object in a straight line at a fixed speed over several frames, toward the position the
 * goal had when the move began, then runs follow-up actions. A flag drops new requests while a
 * move is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class LerpAction : BaseAction
    {
        [SerializeField]
        private float _metersPerSecond = 1f;
        [SerializeField]
        private GameObject _lerpObj;
        [SerializeField]
        private GameObject _goalObj;

        [SerializeField]
        private BaseAction[] _onLerpCompletedActions;

        private bool _inTransit;
        
        public override void DoAction()
        {
            if (_inTransit)
            {
                return;
            }
            
            StartCoroutine(C_DoLerp());
        }

        private void OnLerpCompleted()
        {
            foreach (var action in _onLerpCompletedActions)
            {
                action.DoAction();
            }
        }

        private IEnumerator C_DoLerp()
        {
            _inTransit = true;
            
            var startingPosition = _lerpObj.transform.position;
            var endingPosition = _goalObj.transform.position;
            var distance = Vector3.Distance(startingPosition, endingPosition);
            // Travel time is distance divided by speed; for example, 5 m at 2 m/s gives 2.5 s.
            var totalTime = distance / _metersPerSecond;
            var timer = 0f;
            var percent = 0f;

            // Percent can pass 1 on the final frame, but Vector3.Lerp clamps it, so the object
            // ends exactly at the goal.
            while (timer <= totalTime)
            {
                timer += Time.deltaTime;
                percent = timer / totalTime;
                _lerpObj.transform.position = Vector3.Lerp(startingPosition, endingPosition, percent);

                yield return null;
            }
            
            // Follow-ups run while the flag is still set, so a follow-up that fires this action
            // again is ignored.
            OnLerpCompleted();
            _inTransit = false;
        }
    }
}
