/*
 * Moves its transform in a straight line from an origin at a fixed speed after Init, and fires
 * callbacks set at chosen distances along the way. It fires a final callback once the full
 * distance is reached and then disables itself. The component stays off until Init runs, and Init
 * fully resets its state, so one pooled instance can be started again for each trip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Norvonor.LPEngine.Factory;

namespace Norvonor.LPEngine.Highway
{
    public class MoveGroup : FactoryMonoBehavior<MoveGroup>
    {
        float _distance;
        float _speed;
        Vector3 _origin;
        Vector3 _direction;
        Action _onDistanceTraveled;
        /// <summary>
        /// Each entry pairs a trigger distance with its action, and the entry is removed once it
        /// fires.
        /// </summary>
        List<Tuple<float, Action>> _distanceTraveledCallbacks;

        float _distanceTraveled;

        public float DistanceTraveled
        {
            get
            {
                return _distanceTraveled;
            }
        }

        bool _distanceTraveledFired;

        bool _isInitialized;

        /// <summary>
        /// Keeps Update from running on an instance that has not been given a path yet.
        /// </summary>
        void Awake()
        {
            if (!_isInitialized)
            {
                enabled = false;
            }
        }

        public void Init(float distance, float speed, Vector3 origin, Vector3 direction, Action onDistanceTraveled)
        {
            // A new callback list each run drops any callbacks left from an earlier trip.
            _distanceTraveledCallbacks = new List<Tuple<float, Action>>();
            _origin = origin;
            _distance = distance;
            _speed = speed;
            _direction = direction;
            _onDistanceTraveled = onDistanceTraveled;
            
            _distanceTraveled = 0f;
            _distanceTraveledFired = false;
            // Snaps to the origin so a reused instance does not start where its last trip ended.
            transform.position = _origin;

            _isInitialized = true;
            enabled = true;
        }

        /// <summary>
        /// Valid only between Init and the end of the trip, since finishing the trip nulls the
        /// list.
        /// </summary>
        public void SetCallback(float distance, Action onDistanceTraveled)
        {
            if (!_isInitialized)
            {
                Debug.LogWarning("Don't set a callback on an un-initialized MoveGroup!");
                return;
            }

            Tuple<float, Action> newCallback = new Tuple<float, Action>(distance, onDistanceTraveled);
            _distanceTraveledCallbacks.Add(newCallback);
        }

        private void Update()
        {
            _distanceTraveled += (_speed * Time.deltaTime);
            // Direction is not normalised here, so speed is in distance units only if the caller
            // passes a unit vector.
            transform.position = _origin + _distanceTraveled * _direction;

            if(_distanceTraveledCallbacks != null && _distanceTraveledCallbacks.Count > 0)
            {
                // Iterates a copy so entries can be removed from the real list during the loop. A
                // callback whose distance is already passed fires on the next frame.
                List<Tuple<float, Action>> itemsToRemove = new List<Tuple<float, Action>>(_distanceTraveledCallbacks);
                foreach(Tuple<float, Action> item in itemsToRemove)
                {
                    if(_distanceTraveled >= item.Item1)
                    {
                        item.Item2?.Invoke();
                        _distanceTraveledCallbacks.Remove(item);
                    }
                }
                
            }

            // Checked after the distance callbacks, so a callback at exactly the full distance
            // still fires first.
            if (_distanceTraveled >= _distance && !_distanceTraveledFired)
            {
                OnDistanceTraveled();
            }
        }
        
        void OnDistanceTraveled()
        {
            
            // Unfired distance callbacks are dropped before the final callback runs, so that
            // callback can safely return the object to a pool or call Init again.
            _distanceTraveledCallbacks = null;
            _distanceTraveledFired = true;
            _onDistanceTraveled?.Invoke();
            _isInitialized = false;
            enabled = false;
        }

        public override void OnCreate()
        {
            
        }

    }
}
