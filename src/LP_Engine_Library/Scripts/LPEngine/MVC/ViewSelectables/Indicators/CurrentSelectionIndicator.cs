/*
 * Shows a row of cloned points, one per entry, and moves a marker onto the current point, with
 * optional arrows hidden at either end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public class CurrentSelectionIndicator : BaseCurrentSelectionIndicator
    {
        [SerializeField] private Vector3 _selectionPositionOffset = Vector3.zero;
        [SerializeField] private GameObject _indicationTemplate;
        [SerializeField] private Transform _indicationParent;
        [SerializeField] private GameObject _selectionMarker;
        [SerializeField] private GameObject _leftArrowObj;
        [SerializeField] private GameObject _rightArrowObj;

        private List<GameObject> _clonesSelectionPoints;

        public override void Init(int numberOfSelections)
        {
            // Clones from an earlier Init are destroyed, so re-initialising replaces the row
            // instead of adding to it.
            if (_clonesSelectionPoints != null && _clonesSelectionPoints.Count > 0)
            {
                foreach (GameObject clone in _clonesSelectionPoints)
                {
                    GameObject.Destroy(clone);
                }
            }
            _clonesSelectionPoints = new List<GameObject>();

            // The template is active only while cloning, so the clones come out active while the
            // template itself stays hidden.
            _indicationTemplate.SetActive(true);
            for (int i = 0; i < numberOfSelections; i++)
            {
                GameObject clone = Instantiate(_indicationTemplate, _indicationParent, false);
                _clonesSelectionPoints.Add(clone);
            }
            _indicationTemplate.SetActive(false);
        }

        public override void SetIndex(int index)
        {
            // Forces a layout pass so the clones' positions are up to date before the marker is
            // moved onto one.
            Canvas.ForceUpdateCanvases();
            // Needs at least one clone; an index past either end places the marker on the nearest
            // point.
            int clampedIndex = Mathf.Clamp(index, 0, _clonesSelectionPoints.Count - 1);
            GameObject goal = _clonesSelectionPoints[clampedIndex];
            _selectionMarker.transform.position = goal.transform.position + _selectionPositionOffset;

            if (_leftArrowObj != null)
            {
                // Arrows use the unclamped index: with three points, index 0 hides the left arrow
                // and index 2 hides the right one.
                _leftArrowObj.SetActive(index != 0);
            }

            if (_rightArrowObj != null)
            {
                _rightArrowObj.SetActive(index != _clonesSelectionPoints.Count - 1);
            }
        }
    }
}
