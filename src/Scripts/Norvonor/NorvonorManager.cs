/*
 * Keeps a list of registered NorvonorObjects and, while a target is followed, re-orients half of
 * them each frame toward it. SetFollow attaches a NorvonorTarget to the followed transform and
 * subscribes to its destruction, which clears the follow and stops the loop. _updateLoop is null
 * whenever nothing is followed, so Update then does no work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.NorvonorSystem {
    public class NorvonorManager : BaseNorvonorManager {

        [Header("Does Not Need To Be Set")]
        [SerializeField]
        private NorvonorTarget _intialNorvonorTarget;

        private List<NorvonorObject> _allNorvonors = new List<NorvonorObject>();

        private NorvonorTarget _followObj;

        private Action _updateLoop;

        private void Start() {
            // The Inspector target is used only when no follow was set before Start.
            if(_intialNorvonorTarget != null && _followObj == null) {
                _followObj = _intialNorvonorTarget;
                SetFollow(_followObj.transform);
            }
        }

        public override void SetFollow(Transform follow) {
            // Unsubscribing from the old target keeps its later destruction from clearing the new
            // follow.
            if (_followObj != null) {
                _followObj.OnTargetDestroyed -= OnFollowObjectDestoryed;
                _followObj = null;
            }

            if (follow != null) {
                _followObj = NorvonorTarget.GetNorvonorTarget(follow);
                _followObj.OnTargetDestroyed += OnFollowObjectDestoryed;
                _updateLoop = UpdateLoop;
            } else {
                _updateLoop = null;
            }
        }

        private void OnFollowObjectDestoryed(NorvonorTarget destroyedTarget) {
            if(_followObj == destroyedTarget) {
                SetFollow(null);
            }
        }

        public override void RegisterNorvonorObject(NorvonorObject norvonorObject) {
            // The Contains check makes repeat registration harmless, since NorvonorObject
            // registers from both OnEnable and Start; a new object is oriented at once instead of
            // waiting for its turn in the loop.
            if (!_allNorvonors.Contains(norvonorObject)) {
                _allNorvonors.Add(norvonorObject);
                if (_followObj != null) {
                    norvonorObject.UpdateOrientation(_followObj.transform);
                }
            }
        }

        public override void DeregisterNorvonorObject(NorvonorObject norvonorObject) {
            if (_allNorvonors.Contains(norvonorObject)) {
                _allNorvonors.Remove(norvonorObject);
            }
        }

        private bool _isOnEvens = false; // Used to update half of the norvonor objects at a time
        private void Update() {
            _updateLoop?.Invoke();
        }

        private void UpdateLoop() {
            // Alternates between odd and even indices each frame, so each object updates every
            // other frame; with 5 objects the first frame updates indices 1 and 3, the next 0, 2
            // and 4.
            for (int i = _isOnEvens ? 0 : 1; i < _allNorvonors.Count; i+=2) {
                _allNorvonors[i].UpdateOrientation(_followObj.transform);
            }
            _isOnEvens = !_isOnEvens;
        }
    }
}
