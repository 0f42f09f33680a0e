/*
 * Two coloured panels, each half the canvas, slide in from opposite edges to cover the screen on a
 * transition out, or slide apart on a transition in, either horizontally or vertically. SetUp
 * stores the args and colours the panels. C_DoTransition positions the panels and starts one
 * coroutine per panel that moves it along the easing curve. Each coroutine adds to
 * _transitionsComplete when done, and the transition waits for both before the post delay.
 * ClearTransition stops both panel coroutines and hides everything.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Transitions
{
    public class HotdogTransition : BaseTransition<HotdogTransitionArgs>
    {
        public enum TransitionDirection
        {
            Horizontal,
            Vertical
        }
        
        [SerializeField] Image _panelA;
        [SerializeField] Image _panelB;
        [SerializeField] RectTransform _canvasRect;
        [SerializeField] GameObject _root;

        HotdogTransitionArgs _args;
        /// <summary>
        /// Completion counter: -1 before any run and reset to 0 at the start of each one. Each
        /// panel adds 1, and the transition waits for 2.
        /// </summary>
        int _transitionsComplete = -1;

        Vector2 _startPosition;
        Vector2 _endPosition;

        Coroutine _panelACoroutine = null;
        Coroutine _panelBCoroutine = null;

        void SetUpPanels(TransitionDirection direction, bool isTransitionOut)
        {
            _panelA.gameObject.SetActive(true);
            _panelB.gameObject.SetActive(true);
            
            switch (direction)
            {
                case TransitionDirection.Horizontal:
                    SetUpPanelsHorizontal(isTransitionOut);
                    break;
                case TransitionDirection.Vertical:
                    SetUpPanelsVertical(isTransitionOut);
                    break;
                default:
                    // A direction outside the enum throws instead of leaving the panels
                    // unpositioned.
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }
            
            _panelA.rectTransform.anchoredPosition = _startPosition;
            // Panel B mirrors panel A through the origin, so the two panels enter from opposite
            // sides.
            _panelB.rectTransform.anchoredPosition = -_startPosition;
        }

        void SetUpPanelsVertical(bool isTransitionOut)
        {
            // On a 1920×1080 canvas each panel is 1920×540, the off position is (0, 810) and the
            // on position is (0, 270). A transition out moves A from 810 to 270 and B from -810 to
            // -270.
            Vector2 canvasSizeDelta = _canvasRect.sizeDelta;
            canvasSizeDelta.y *= 0.5f;

            _panelA.rectTransform.sizeDelta = canvasSizeDelta;
            _panelB.rectTransform.sizeDelta = canvasSizeDelta;
            
            Vector2 fullOffPosition = new Vector2(0f, canvasSizeDelta.y * 1.5f);
            Vector2 fullOnPosition = new Vector2(0f, canvasSizeDelta.y * 0.5f);

            _startPosition = isTransitionOut ? fullOffPosition : fullOnPosition;
            _endPosition = isTransitionOut ? fullOnPosition : fullOffPosition;
        }

        void SetUpPanelsHorizontal(bool isTransitionOut)
        {
            // On a 1920-wide canvas each panel is 960 wide, the off position is (1440, 0) and the
            // on position is (480, 0).
            Vector2 canvasSizeDelta = _canvasRect.sizeDelta;
            canvasSizeDelta.x *= 0.5f;

            _panelA.rectTransform.sizeDelta = canvasSizeDelta;
            _panelB.rectTransform.sizeDelta = canvasSizeDelta;

            Vector2 fullOffPosition = new Vector2(canvasSizeDelta.x * 1.5f, 0f);
            Vector2 fullOnPosition = new Vector2(canvasSizeDelta.x * 0.5f, 0f);

            _startPosition = isTransitionOut ? fullOffPosition : fullOnPosition;
            _endPosition = isTransitionOut ? fullOnPosition : fullOffPosition;
        }
        
        IEnumerator C_PanelTransition(RectTransform panel, Vector2 startPosition, Vector2 endPosition, float duration, AnimationCurve curve)
        {
            panel.anchoredPosition = startPosition;

            float timer = 0f;
            while (timer < duration)
            {
                // The timer advances before t is computed, so the last frame can pass t = 1.
                // Vector2.Lerp clamps t to 0–1, so curve values outside that range are cut off.
                timer += Time.deltaTime;
                float t = timer / duration;
                t = curve.Evaluate(t);
                Vector2 lerped = Vector2.Lerp(startPosition, endPosition, t);

                panel.anchoredPosition = lerped;
                yield return null;
            }

            // Snaps to the end position, which also covers a duration of zero where the loop never
            // runs.
            panel.anchoredPosition = endPosition;

            _transitionsComplete += 1;
        }

        public override TransitionManager.TransitionTypes GetTransitionType() => TransitionManager.TransitionTypes.Hotdog;

        protected override IEnumerator C_DoTransition(bool transitionOut)
        {
            _root.SetActive(true);
            // Reads _args, so SetUp must have run first. The counter is reset after positioning
            // and before either panel starts.
            SetUpPanels(_args.Direction, transitionOut);
            _transitionsComplete = 0;
            
            if (_args.PreDelay > 0f)
            {
                yield return new WaitForSeconds(_args.PreDelay);
            }
            
            _panelACoroutine = StartCoroutine(C_PanelTransition(_panelA.rectTransform, _startPosition, _endPosition, _args.Duration, _args.Curve));
            _panelBCoroutine = StartCoroutine(C_PanelTransition(_panelB.rectTransform, -_startPosition, -_endPosition, _args.Duration, _args.Curve));

            // Waits until both panel coroutines have reported completion.
            yield return new WaitUntil(() => _transitionsComplete >= 2);

            if (_args.PostDelay > 0f)
            {
                yield return new WaitForSeconds(_args.PostDelay);
            }

            // Stays active after a transition out so the closed panels keep covering the screen.
            _root.SetActive(transitionOut);
        }

        public override void ClearTransition()
        {
            if (_panelACoroutine != null) 
                StopCoroutine(_panelACoroutine);
            
            if (_panelBCoroutine != null)
                StopCoroutine(_panelBCoroutine);
            
            _panelA.gameObject.SetActive(false);
            _panelB.gameObject.SetActive(false);
            
            _root.SetActive(false);
        }

        public override void SetUp(HotdogTransitionArgs args = null)
        {
            // Null args fall back to the component's default args, and the chosen args are kept
            // for C_DoTransition.
            _args = args == null ? _defaultArgs : args;
            _panelA.color = _args.Color;
            _panelB.color = _args.Color;

        }
    }
}
