/*
 * Picks one of a row of points with left and right input, moves an indicator onto it and reports
 * the index through an int action. The starting index comes from an int option, and later option
 * changes move the indicator as well.
 */
using UnityEngine;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Inputs;

namespace Norvonor.LPEngine.MVC
{
    public class PointArraySelectable : BaseViewSelectable
    {
        [SerializeField] private RectTransform[] _points;
        [SerializeField] private RectTransform _indicator;
        [SerializeField] private Vector3 _indicatorOffset;
        [SerializeField] private GetOption_Int GetOption;
        [SerializeField] private IntAction _onSelectionUpdated;

        private const float POINT_SELECTION_DELAY = 0.1f;
        private float _pointSelectionTimer;
        private int _currentPoint;

        private void OnEnable()
        {
            if (GetOption != null)
            {
                // Without an option provider the index stays 0 and the indicator is not placed
                // until the first input.
                _currentPoint = GetOption.GetOptionValue();
                GetOption.OnOptionsUpdated += OptionsUpdated;
                RefreshIcons(_currentPoint);
            }
        }

        private void OptionsUpdated(int obj)
        {
            _currentPoint = obj;
            RefreshIcons(_currentPoint);
        }

        //OnSelectedUpdate handles the user input. Not me.!
        public override bool OnInteract() => false;

        public override bool OnSelectedUpdate(out BaseViewSelectable newSelection)
        {
            bool needsToSwitchSelection = base.OnSelectedUpdate(out newSelection);

            // Point moves repeat at most every 0.1 s while input is held; the timer only advances
            // while this is the active selection, since only then is OnSelectedUpdate called.
            if (_pointSelectionTimer < POINT_SELECTION_DELAY)
            {
                _pointSelectionTimer += Time.deltaTime;
                return needsToSwitchSelection;
            }

            if (GameManager.INPUT.GetMenuNav(out int menuNav))
            {
                // Left gives -1, Right +1 and any other direction 0; up or down still refreshes
                // the icons and restarts the timer.
                int pointMovement = menuNav == (int)BaseInputManager.NavDirections.Left ? -1 : menuNav == (int)BaseInputManager.NavDirections.Right ? 1 : 0;
                _currentPoint += pointMovement;
                // Example: with 3 points, pressing Right at index 2 gives 3, which is clamped back
                // to 2.
                _currentPoint = Mathf.Clamp(_currentPoint, 0, _points.Length - 1);
                RefreshIcons(_currentPoint);
                _pointSelectionTimer = 0f;
            }
            
            return needsToSwitchSelection;
        }

        private void RefreshIcons(int index)
        {
            if (_onSelectionUpdated != null)
            {
                // The int action receives the index before the indicator moves; the index must lie
                // within _points.
                _onSelectionUpdated.DoAction(index);
            }
            Vector3 goalPoint = _points[index].position + _indicatorOffset;
            _indicator.position = goalPoint;
        }
    }
}
