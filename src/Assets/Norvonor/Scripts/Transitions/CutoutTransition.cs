/*
 * Animates a full-screen cutout whose size grows from zero to MaxSize when transitioning in and
 * shrinks back to zero when transitioning out, centred on a screen point taken from the arguments.
 * SetUp must run first, because it stores the arguments and applies their sprite and colour to the
 * cutout and the surrounding panel images. C_DoTransition then activates the root, waits the
 * pre-delay, runs the size animation, waits the post-delay and leaves the root active only after
 * an out transition.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Transitions
{
    /// <summary>
    /// Fullscreen iris/cutout transition for screen wipes in and out
    /// </summary>
    public class CutoutTransition : BaseTransition<CutoutTransitionArgs>
    {
        [SerializeField] private RectTransform _transitionCanvasRect;
        [SerializeField] private GameObject _transitionRoot;
        [SerializeField] private Image _cutoutImage;
        [SerializeField] private Image[] _panelImages;

        private CutoutTransitionArgs _args;

        /// <summary>
        /// Animates only the size, and the position stays fixed for the whole run. With duration 1
        /// and frames of 0.4 s, t goes 0.4, 0.8, 1.2, and Vector2.Lerp clamps the last value to
        /// endSize. A duration of zero or less skips the loop and only sets endSize.
        /// </summary>
        private IEnumerator C_TransitionCutout(Vector2 startPos, Vector2 startSize, Vector2 endSize, float duration, AnimationCurve curve)
        {
            // Prepare
            RectTransform rect = _cutoutImage.rectTransform;
            rect.anchoredPosition = startPos;
            rect.sizeDelta = startSize;
            Canvas.ForceUpdateCanvases();

            // Transition
            float timer = 0;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                float t = timer / duration;
                t = curve.Evaluate(t);
                Vector2 nextSize = Vector2.Lerp(startSize, endSize, t);
                rect.sizeDelta = nextSize;
                _cutoutImage.GraphicUpdateComplete();
                yield return 0;
            }
            // Snaps to the exact end size whatever t was on the last frame.
            rect.sizeDelta = endSize;
        }

        public override TransitionManager.TransitionTypes GetTransitionType()
        {
            return TransitionManager.TransitionTypes.Cutout;
        }

        protected override IEnumerator C_DoTransition(bool transitionOut)
        {
            // Enable 
            _transitionRoot.SetActive(true);

            // Create Transition params
            Vector2 smallSize = new Vector2(0, 0);
            // Both axes use MaxSize, so the cutout ends up square.
            Vector2 largeSize = new Vector2(_args.MaxSize, _args.MaxSize);
            Vector2 startSize = transitionOut ? largeSize : smallSize;
            Vector2 endSize = transitionOut ? smallSize : largeSize;
            Vector2 startPos = _transitionCanvasRect.ScreenToRectTransformPosition(_args.ScreenPosTarget);
            // Set before the pre-delay so the cutout already shows its start size while waiting.
            _cutoutImage.rectTransform.sizeDelta = startSize;

            // Wait on pre transition
            if (_args.PreDelay > 0)
            {
                yield return new WaitForSeconds(_args.PreDelay);
            }

            // Do Transition
            yield return StartCoroutine(C_TransitionCutout(startPos, startSize, endSize, _args.Duration, _args.Curve));

            // Wait on post transition
            if (_args.PostDelay > 0)
            {
                yield return new WaitForSeconds(_args.PostDelay);
            }

            // Stay enabled only if transitioning out
            _transitionRoot.SetActive(transitionOut);
        }

        public override void ClearTransition()
        {
            _transitionRoot.gameObject.SetActive(false);
        }

        public override void SetUp(CutoutTransitionArgs args = null)
        {
            // Null args, including args of another type that the base class turned into null, fall
            // back to the serialized defaults.
            _args = args == null ? _defaultArgs : args;

            _cutoutImage.sprite = _args.Sprite;
            _cutoutImage.color = _args.Color;

            Canvas.ForceUpdateCanvases();

            foreach(Image fadePanel in _panelImages)
            {
                fadePanel.color = _args.Color;
            }
        }

    }
}
