/*
 * Fades a full-screen image of one colour between clear and opaque over Duration, with optional
 * waits before and after. A transition out ends opaque and keeps the root shown. A transition in
 * ends clear and hides the root. SetUp must run first to copy the timings from the given args or
 * the defaults.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Transitions
{
    public class FadeTransition : BaseTransition<FadeTransitionArgs>
    {
        [SerializeField]
        GameObject _rootObj;
        [SerializeField]
        Image _image;

        Color _fadeColor = Color.black;
        float _duration;
        float _preDelay;
        float _postDelay;

        public override void SetUp(FadeTransitionArgs args = null)
        {
            var safeArgs = args == null ? _defaultArgs : args;
            _fadeColor = safeArgs.Color;
            _duration = safeArgs.Duration;
            _preDelay = safeArgs.PreDelay;
            _postDelay = safeArgs.PostDelay;
        }

        public override TransitionManager.TransitionTypes GetTransitionType() => TransitionManager.TransitionTypes.Fade;

        protected override IEnumerator C_DoTransition(bool transitionOut)
        {
            Color imageColor = _fadeColor;
            // A transition out starts fully transparent and a transition in starts fully opaque.
            imageColor.a = transitionOut ? 0 : 1;
            _image.color = imageColor;

            _rootObj.SetActive(true);

            if (_preDelay > 0f)
            {
                yield return new WaitForSeconds(_preDelay);
            }

            float timer = 0f;
            // t is taken before the timer advances, so the first frame uses 0 and the loop never
            // reaches 1. With a duration of 1 and 0.25-second frames the alpha goes 0, 0.25, 0.5,
            // 0.75. A duration of zero skips the loop.
            while (timer < _duration)
            {
                float t = timer / _duration;
                timer += Time.deltaTime;
                float alpha = transitionOut ? t : 1 - t;

                imageColor.a = alpha;
                _image.color = imageColor;

                yield return null;
            }

            // Snaps to the exact end alpha, since the loop stops short of it.
            imageColor.a = transitionOut ? 1 : 0;
            _image.color = imageColor;

            if (_postDelay > 0f)
            {
                yield return new WaitForSeconds(_postDelay);
            }

            // Stays active after a transition out so the opaque image keeps covering the screen.
            _rootObj.SetActive(transitionOut);
        }

        public override void ClearTransition()
        {
            _rootObj.SetActive(false);
        }
    }
}
