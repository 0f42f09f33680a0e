/*
 * Keeps this object on the point of a BezierSpline nearest to a target transform. SetTarget snaps
 * it there at once. Update repeats the search every frame with the _nearAdjust argument and passes
 * _t by reference, so the spline parameter found in one search is carried into the next.
 */
using UnityEngine;
using Norvonor.LPEngine.Actions;
using System;

namespace Norvonor.LPEngine.Curves
{
    public class ClosestPointOnSplineObject : MonoBehaviour, ITargetUser
    {
        [SerializeField] private BezierSpline _spline;
        [Header("Optional:")]
        [SerializeField] private Transform _closetTo;
        [SerializeField] private int _steps = 10;
        [SerializeField] float _nearAdjust = 0.3f;

        /// <summary>
        /// Spline parameter shared between searches and updated in place by
        /// GetClosestPointOnSpline.
        /// </summary>
        private float _t;
        private Action _onTargetReached;


        public void SetTarget(Transform target)
        {
            _closetTo = target;
            Vector3 closestPoint = _spline.GetClosestPointOnSpline(_closetTo.position, ref _t, _steps);
            transform.position = closestPoint;
        }

        public void SetTarget(Transform target, Action onTargetReached)
        {
            _closetTo = target;
            _onTargetReached = onTargetReached;
            Vector3 closestPoint = _spline.GetClosestPointOnSpline(_closetTo.position, ref _t, _steps);
            transform.position = closestPoint;
        }

        private void Update()
        {
            if(_closetTo == null || _spline == null)
            {
                return;
            }

            Vector3 closestPoint = _spline.GetClosestPointOnSpline(_closetTo.position, ref _t, _steps, _nearAdjust);
            transform.position = closestPoint;

            // The callback is cleared before it runs, so it fires once, on the first Update after
            // SetTarget supplied it, and it can hand over a new callback.
            Action onTargetReached = _onTargetReached;
            _onTargetReached = null;
            onTargetReached?.Invoke();
        }
    }
}
