/*
 * Turns a camera rig between a list of transforms, one step at a time, in response to left and
 * right menu navigation. On Awake it adds to the serialized list every PoiCameraTarget whose key
 * matches. It then sorts the list with a DirectionComparer built from the rig root and snaps to
 * the starting target. Update reads navigation only while the game is unpaused and no turn is
 * running. SwitchTarget picks the next active target, and C_SwitchTarget rotates the rig over the
 * turn length while holding _isTurning. OnPositionAndRotationSet snaps back to the starting target
 * after the player is moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Norvonor.LPEngine.Inputs;

namespace Norvonor.LPEngine.Cameras
{
    public class PointsOfInterestCamera : BaseCameraController, IKeyed
    {
        [KeyedStringDropdown(typeof(PoiCameraTarget))]
        [SerializeField] private string _targetKey;
        [SerializeField] private List<Transform> _targets;
        [SerializeField] private Camera _camera;

        [SerializeField] private AnimationCurve _turnCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        [SerializeField] private bool _isLooping;
        [SerializeField] private float _turnLength;

        [Header("Optional:")] 
        [SerializeField] private Transform _rigRoot;
        [SerializeField] private Transform _startingPointOfInterest;
        
        [HideInInspector][SerializeField] private bool _isInDebugMode;

        /// <summary>
        /// Helper child placed at this component's origin. LookAt on it gives the goal rotation for
        /// each turn, so turns aim from that origin and not from the rig root.
        /// </summary>
        private Transform _goalTransform;

        /// <summary>
        /// Index of the current target in the sorted list, which SwitchTarget steps from.
        /// </summary>
        private int _targetIndex;

        /// <summary>
        /// True while C_SwitchTarget runs, and Update ignores input until it clears.
        /// </summary>
        private bool _isTurning;

        public string Key => _targetKey;
        
        public override Camera Camera => _camera;

        public List<Transform> Targets => _targets;

        private void Awake()
        {
            Init();
        }

        private void Init()
        {
            _isInDebugMode = false;
            
            // In debug mode, depth 100 with a solid clear draws this camera above cameras of lower
            // depth; otherwise it uses depth 0 and the skybox.
            _camera.clearFlags = _isInDebugMode ? CameraClearFlags.SolidColor : CameraClearFlags.Skybox;
            _camera.depth = _isInDebugMode ? 100 : 0;

            // Without a rig root, the camera's own transform is the one that turns.
            if (_rigRoot == null)
            {
                _rigRoot = _camera.transform;
            }

            _goalTransform = new GameObject("POI").transform;
            _goalTransform.SetParent(transform);
            _goalTransform.localPosition = Vector3.zero;

            GatherAutoTargets();

            // With no targets the component disables itself, so Update never runs.
            if (_targets.Count <= 0)
            {
                Debug.LogWarning("PointsOfInterestCamera with no targets!");
                enabled = false;
                return;
            }
            
            // Sorting comes after gathering so that auto-found targets take part in the order
            // SwitchTarget walks.
            SortTargets();

            var startingTarget = _targets[0];
            if (_startingPointOfInterest != null)
            {
                startingTarget = _startingPointOfInterest;
                // IndexOf returns -1 when the starting point is not in the list, and the next
                // rightward step then tries index 0.
                _targetIndex = _targets.IndexOf(_startingPointOfInterest);
            }

            // A duration of 0 skips the lerp loop and sets the end rotation at once.
            StartCoroutine(C_SwitchTarget(startingTarget, 0f));
        }

        public void SortTargets()
        {
            // Falls back to this transform while _rigRoot is still unset.
            var comparer = new DirectionComparer(_rigRoot != null ? _rigRoot : transform);
            _targets.Sort(comparer);
        }

        public void PointAtTransform(Transform target)
        {
            if (target != null)
            {
                _rigRoot.LookAt(target);
            }
        }

        public void ToggleDebugMode()
        {
            _isInDebugMode = !_isInDebugMode;

            if (_camera != null)
            {
                _camera.clearFlags = _isInDebugMode ? CameraClearFlags.SolidColor : CameraClearFlags.Skybox;
                _camera.depth = _isInDebugMode ? 100 : 0;
            }
        }

        private void GatherAutoTargets()
        {
            var poiTargets = FindObjectsOfType<PoiCameraTarget>();
            foreach (var poiTarget in poiTargets)
            {
                // Only targets with the same key are added, and transforms already in the list are
                // skipped.
                if (poiTarget.Key == _targetKey && !_targets.Contains(poiTarget.transform))
                {
                    _targets.Add(poiTarget.transform);
                }
            }
        }

        private void Update()
        {
            if (GameManager.PAUSE.IsPaused() || _isTurning)
            {
                return;
            }
            
            if (GameManager.INPUT.GetMenuNav(out int input))
            {
                switch (input)
                {
                    case (int)BaseInputManager.NavDirections.Right:
                        // InvertXAxis swaps which input moves forward or back through the list.
                        SwitchTarget(GameManager.INPUT.InvertXAxis ? -1 : 1);
                        break;
                    case (int)BaseInputManager.NavDirections.Left:
                        SwitchTarget(GameManager.INPUT.InvertXAxis ? 1 : -1);
                        break;
                }
            }
        }


        
        private void SwitchTarget(int direction)
        {
            Transform newTarget = null;
            
            // Walks from the current index in the given direction, tries at most Count entries and
            // skips targets inactive in the hierarchy. Example: with 4 targets, index 3, direction
            // +1 and looping on, index 4 wraps to 0, and if target 0 is inactive, 1 is tried next.
            // Without looping, running off either end stops the search and no turn starts.
            int newTargetIndex = _targetIndex + direction;
            int seeker = 0;
            while (seeker < _targets.Count)
            {
                seeker++;
                if (newTargetIndex >= _targets.Count)
                {
                    if (!_isLooping)
                    {
                        break;
                    }
                    newTargetIndex = 0;
                }

                if (newTargetIndex < 0)
                {
                    if (!_isLooping)
                    {
                        break;
                    }
                    newTargetIndex = _targets.Count - 1;
                }

                var tryTarget = _targets[newTargetIndex];
                if (tryTarget.gameObject.activeInHierarchy)
                {
                    newTarget = tryTarget;
                    _targetIndex = newTargetIndex;
                    break;
                }

                newTargetIndex += direction;
            }
            

            // When no active target is found, the index is unchanged and nothing turns.
            if (newTarget != null)
            {
                StartCoroutine(C_SwitchTarget(newTarget, _turnLength));
            }
        }

        private IEnumerator C_SwitchTarget(Transform newTarget, float duration)
        {
            _isTurning = true;
            var startRot = _rigRoot.rotation;

            // The end rotation is taken once at the start, so a target that moves mid-turn is not
            // followed.
            _goalTransform.LookAt(newTarget);
            var endRot = _goalTransform.rotation;

            var timer = 0f;

            while (timer < duration)
            {
                timer += Time.deltaTime;

                // Example: with a turn length of 0.5 s, after 0.25 s progression is 0.5 before the
                // curve reshapes it.
                var progression = timer / duration;

                progression = _turnCurve.Evaluate(progression);

                var rot = Quaternion.Lerp(startRot, endRot, progression);

                _rigRoot.rotation = rot;                
                yield return 0;
            }

            // The final assignment lands exactly on the goal, because the last frame's lerp factor
            // comes from a timer that rarely equals the duration.
            _isTurning = false;
            _rigRoot.rotation = endRot;
        }

        public override void SetActiveState(bool isActive)
        {
            // Toggles the camera's GameObject rather than calling SetActive on this object.
            _camera.gameObject.SetActive(isActive);
        }

        public override void OnPositionAndRotationSet()
        {
            // Skipped while inactive, since a coroutine cannot be started on an inactive
            // GameObject, and skipped when there is no target to aim at.
            if (!gameObject.activeInHierarchy || _targets.Count <= 0)
            {
                return;
            }
            var startingTarget = _targets[0];
            if (_startingPointOfInterest != null)
            {
                startingTarget = _startingPointOfInterest;
                _targetIndex = _targets.IndexOf(_startingPointOfInterest);
            }
            
            StartCoroutine(C_SwitchTarget(startingTarget, 0f));
        }
    }
}
