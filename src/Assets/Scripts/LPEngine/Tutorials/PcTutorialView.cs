/*
 * Base for PC tutorial prompts. ShowTutorial picks the keyboard or controller root for the current
 * input style and starts one update coroutine. Each frame, that coroutine shows or hides the root
 * and asks the subclass whether a completion happened. Once enough completions have accumulated,
 * it waits for the hide animation, resets, and invokes the completion callback.
 * OnInputStyleChanged makes the loop hide the current root and, once it is fully hidden, switch to
 * the root for the new style. ClearTutorial stops all of this at once.
 */
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.UI;
using UnityEngine;

namespace Norvonor.LPEngine.Tutorials
{
    public abstract class PcTutorialView : BaseTutorialView
    {
        [Header("Keyboard for Keyboard or Mobile:")]
        [SerializeField] private ShowAndHideElement _keyboardTutorialRoot = null;
        [Header("Controller for Controller:")] 
        [SerializeField] private ShowAndHideElement _controllerTutorialRoot = null;

        /// <summary>
        /// This is the number of frames on which IsTutorialCompleted must return true, not
        /// necessarily in a row. With the default of 1, the first such frame ends the tutorial.
        /// </summary>
        [SerializeField] private int _completionRequirements = 1;

        private ShowAndHideElement _activeTutorialRoot = null;
        private int _completionCount = 0;
        private bool _shouldShow = false;
        /// <summary>
        /// While this is set, the loop keeps hiding the old root until its animation finishes and
        /// only then swaps to the root for the new style.
        /// </summary>
        private bool _changingStyles = false;
        private bool _internalShow = true;

        private InputManagerHub.InputStyles _activeStyle = InputManagerHub.InputStyles.Keyboard;
        private System.Action _onTutorialCompleted = null;
        private Coroutine _tutorialUpdateCoroutine = null;

        // Overwritten by child classes
        protected abstract bool IsTutorialCompleted();
       
        public override void Init()
        {
            _completionCount = 0;
            // No roots are found
            if (_keyboardTutorialRoot == null && _controllerTutorialRoot == null)
            {
                // Both roots stay null here, so GetRect returns null and ShowTutorial does
                // nothing.
                Debug.LogWarning("PcTutorialView with both controller roots null!");
                return;
            }

            // One root is found
            if (_controllerTutorialRoot == null)
            {
                // When only one root is assigned, both styles share it, so a style change hides
                // and reshows the same element.
                _controllerTutorialRoot = _keyboardTutorialRoot;
            }
            else if(_keyboardTutorialRoot == null)
            {
                _keyboardTutorialRoot = _controllerTutorialRoot;
            }

            _keyboardTutorialRoot.Init();
            _controllerTutorialRoot.Init();
        }

        public override void ShowTutorial(InputManagerHub.InputStyles style, System.Action onTutorialCompleted)
        {
            _activeStyle = style;
            // Keyboard and Touch map to the keyboard root and Controller maps to the controller
            // root. Any other style gives null, and the tutorial is not started.
            _activeTutorialRoot = GetRect(_activeStyle);
            if(_activeTutorialRoot == null)
            {
                return;
            }

            _onTutorialCompleted = onTutorialCompleted;
            _shouldShow = true;
            
            // A second ShowTutorial while the loop is running only replaces the style, root and
            // callback and does not start another coroutine.
            if (_tutorialUpdateCoroutine == null)
            {
                _tutorialUpdateCoroutine = StartCoroutine(C_TutorialUpdate());
            }

        }

        // This should be overridable in child classes for confitionally showing a tutorial
        protected virtual bool InternalShouldShow()
        {
            return true;
        }

        private System.Collections.IEnumerator C_TutorialUpdate()
        {
            while (true)
            {
                // Check if internal check passes each frame
                _internalShow = InternalShouldShow();

                // Should we show this tutorial
                bool shouldShow = _internalShow && _shouldShow && !_changingStyles;
                // ClearTutorial can null the root, so the show and hide step is skipped then.
                // Completion checks still run after it.
                if (_activeTutorialRoot != null)
                {
                    if (shouldShow)
                    {
                        _activeTutorialRoot.Show();
                    }
                    else
                    {
                        // Hide returns true once every hide animation has finished. The style swap
                        // waits for that, so the old prompt never disappears abruptly.
                        bool isAllAnimationDone = _activeTutorialRoot.Hide();
                        if (isAllAnimationDone && _changingStyles)
                        {
                            ShowAndHideElement newRoot = GetRect(_activeStyle);
                            _activeTutorialRoot = newRoot;
                            _changingStyles = false;
                        }
                    }
                }

                // Check if the tutorial completed conditions have been met in the child class
                if(IsTutorialCompleted())
                {
                    // Completions are counted even on frames when the prompt is hidden, for
                    // example while InternalShouldShow is false.
                    _completionCount++;
                }
                if(_completionCount >= _completionRequirements)
                {
                    break;
                }

                // Waits one frame. After the loop ends, Hide is called each frame until the root
                // has fully animated out, and only then does the callback fire.
                yield return 0;
            }

            // Wait for hide animation to complete
            while (!_activeTutorialRoot.Hide())
            {
                yield return 0;
            }

            // Resetting the style flag and the count before the callback lets a later ShowTutorial
            // start from a clean state.
            _changingStyles = false;

            // Reset completion count
            _completionCount = 0;
            
            // Fire out callback
            _onTutorialCompleted?.Invoke();

            // Nuke coroutine ref
            _tutorialUpdateCoroutine = null;
        }

        public override void ClearTutorial()
        {
            // Get rid of the current tutorial coroutine.
            if (_tutorialUpdateCoroutine != null)
            {
                // Stopping the coroutine means the completion callback is never invoked for a
                // cleared tutorial.
                StopCoroutine(_tutorialUpdateCoroutine);
                _tutorialUpdateCoroutine = null;
            }

            // Hide the rect
            _shouldShow = false;
            _changingStyles = false;

            // Don't allow completion contributions
            _completionCount = 0;

            // This uses Unity's object truthiness, so a destroyed root is treated as absent.
            if (_activeTutorialRoot)
            {
                _activeTutorialRoot.Clear();
                _activeTutorialRoot = null;
            }
        }

        public override void OnInputStyleChanged(InputManagerHub.InputStyles style)
        {
            // Only flip flag if the active style is different AND 
            // this tutorial is being shown
            if (_activeStyle != style && _activeTutorialRoot != null && _shouldShow)
            {
                _changingStyles = true;
            }

            _activeStyle = style;
        }

        private ShowAndHideElement GetRect(InputManagerHub.InputStyles styles)
        {
            switch(styles)
            {
                case InputManagerHub.InputStyles.Keyboard:
                case InputManagerHub.InputStyles.Touch:
                    return _keyboardTutorialRoot;

                case InputManagerHub.InputStyles.Controller:
                    return _controllerTutorialRoot;
            }

            return null;
        }
    }
}
