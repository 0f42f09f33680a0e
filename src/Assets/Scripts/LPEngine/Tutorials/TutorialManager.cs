/*
 * Shows one tutorial view at a time, chosen by key, with room for one queued view that starts when
 * the active one reports completion. Init re-subscribes to input style changes only while
 * tutorials are enabled and reinitialises every view; ClearActiveTutorial and SetTutorialEnabled
 * both run it. Each view gets the current input style when it starts, and style changes are
 * forwarded to all views while one is active.
 */
using Norvonor.LPEngine.Inputs;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public class TutorialManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tutorialRoot;

        [SerializeField]
        private BaseTutorialView[] _tutorialViews;

        private BaseTutorialView _activeTutorialView;
        private BaseTutorialView _queuedTutorial;
        private bool _isTutorialEnabled = true;

        private InputManagerHub.InputStyles _currentStyle;

        private void Init()
        {
            _currentStyle = InputManagerHub.ActiveInputStyle;
            // Removing first keeps repeated Init calls from subscribing twice; while tutorials are
            // disabled the handler stays off.
            InputManagerHub.OnInputStyleUpdated -= OnInputStyleUpdated;
            if (_isTutorialEnabled)
            {
                InputManagerHub.OnInputStyleUpdated += OnInputStyleUpdated;
            }

            foreach (var t in _tutorialViews)
            {
                t.Init();
            }
        }

        /// <summary>
        /// The queue is cleared only when a view is active.
        /// </summary>
        public void ClearActiveTutorial()
        {
            if (_activeTutorialView != null)
            {
                _queuedTutorial = null;
                _activeTutorialView.ClearTutorial();
                _activeTutorialView = null;
            }

            Init();
        }

        public void ShowTutorial(string key)
        {
            if (!_isTutorialEnabled)
            {
                return;
            }

            // The root is shown before the lookup, so an unknown key still leaves it active.
            _tutorialRoot.SetActive(true);
            BaseTutorialView activeView = null;

            foreach (var t in _tutorialViews)
            {
                if (t.Key == key)
                {
                    activeView = t;
                    break;
                }
            }

            if (activeView == null)
            {
                return;
            }

            if (_activeTutorialView == null)
            {
                _activeTutorialView = activeView;
                _activeTutorialView.ShowTutorial(_currentStyle, OnTutorialCompleted);
            }
            else
            {
                // Only one view is queued, and a later request replaces the earlier one.
                _queuedTutorial = activeView;
            }
        }


        private void OnTutorialCompleted()
        {
            _activeTutorialView = null;

            if (_queuedTutorial != null)
            {
                // Passing this method again lets each queued view chain into the next.
                _queuedTutorial.ShowTutorial(_currentStyle, OnTutorialCompleted);
                _activeTutorialView = _queuedTutorial;
                _queuedTutorial = null;
            }
        }

        private void OnInputStyleUpdated(InputManagerHub.InputStyles obj)
        {
            _currentStyle = obj;

            if (_activeTutorialView != null)
            {
                foreach (var tutorial in _tutorialViews)
                {
                    tutorial.OnInputStyleChanged(obj);
                }
            }
        }

        public void SetTutorialEnabled(bool isEnabled)
        {
            _isTutorialEnabled = isEnabled;
            _tutorialRoot.SetActive(isEnabled);
            Init();
        }
    }
}
