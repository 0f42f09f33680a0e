/*
 * Covers the screen with a solid colour image. SetUp takes the colour and duration from the given
 * args, or from the defaults when given null. A transition in holds the cover for the duration and
 * then removes it. A transition out covers at once and then waits for the duration. A duration of
 * zero or less simply switches the cover without waiting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Transitions
{
    public class CutTransition : BaseTransition<CutTransitionArgs>
    {
        [SerializeField]
        GameObject _rootObject;
        [SerializeField]
        Image _cutImage;

        float _duration;
        Color _color;

        public override void SetUp(CutTransitionArgs args = null)
        {
            // Null args fall back to the component's default args.
            var safeArgs = args == null ? _defaultArgs : args;
            _color = safeArgs.Color;
            _duration = safeArgs.CutDuration;

            _cutImage.color = _color;
        }

        public override TransitionManager.TransitionTypes GetTransitionType() => TransitionManager.TransitionTypes.Cut;

        protected override IEnumerator C_DoTransition(bool transitionOut)
        {
            // For a transition in with a duration of 0.5, the image is shown for 0.5 seconds and
            // then hidden by the next line.
            if (!transitionOut && _duration > 0f)
            {
                _rootObject.SetActive(true);
                yield return new WaitForSeconds(_duration);
            }

            _rootObject.SetActive(transitionOut);

            if (transitionOut && _duration > 0f)
            {
                yield return new WaitForSeconds(_duration);
            }
        }

        public override void ClearTransition()
        {
            _rootObject.SetActive(false);
        }
    }
}
