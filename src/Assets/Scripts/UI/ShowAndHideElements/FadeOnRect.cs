/*
 * Shows and hides a UI element by fading its canvas group, after an optional delay before each
 * show. Show and Hide are meant to be called once per frame and return true when the fade has
 * finished. A shared timer runs up during a show and down during a hide, and _cachedStatus records
 * whether the last step ended fully shown or fully hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.UI
{
    public class FadeOnRect : ShowAndHideElement
    {
        [SerializeField] private GameObject _elementRoot;
        [SerializeField] private CanvasGroup _canvasGroup;

        [SerializeField] private float _showDelay;
        [SerializeField] private float _showDuration;
        [SerializeField] private float _hideDuration;

        /// <summary>
        /// 1 means fully shown, -1 fully hidden, and 0 partway or not started.
        /// </summary>
        private int _cachedStatus = 0;
        private float _timer = 0;
        private float _showDelayTimer = 0;

        public override void Init()
        {
            _cachedStatus = 0;
            _timer = 0;
            _showDelayTimer = 0;

            _canvasGroup.alpha = 0;
            _elementRoot.SetActive(false);
        }

        // returns if its finished
        public override bool Show()
        {
            // While the delay runs, the element stays inactive and the fade timer stays at zero,
            // so the fade begins from transparent.
            if (_showDelayTimer < _showDelay)
            {
                _showDelayTimer = _showDelayTimer + Time.deltaTime;
                _timer = 0;
                _canvasGroup.alpha = 0;
                _elementRoot.SetActive(false);
                return false;
            }

            _elementRoot.SetActive(true);
            _cachedStatus = UpdateAlpha(true);
            return _cachedStatus == 1;
        }

        // returns if its finished
        public override bool Hide()
        {
            if(_cachedStatus == 1)
            {
                // After a completed show, the hide starts from the full hide duration, which is
                // full opacity, even when the show and hide durations differ.
                _timer = _hideDuration;
            }
            _cachedStatus = UpdateAlpha(false);
            return _cachedStatus == -1;
        }

        // resets everything to pristine state
        public override void Clear()
        {
            _cachedStatus = 0;
            _timer = 0;
            _showDelayTimer = 0;

            _canvasGroup.alpha = 0;
            _elementRoot.SetActive(false);
        }

        private int UpdateAlpha(bool fadeIn)
        {
            int status = 0;
            float duration;
            float toValue;
            if (fadeIn)
            {
                _timer = _timer + Time.deltaTime;
                duration = _showDuration;

                toValue = 1;
                if (_timer >= duration)
                {
                    status = 1;
                }
            }
            else
            {
                _timer = _timer - Time.deltaTime;
                duration = _hideDuration;

                toValue = 0;
                if (_timer <= 0)
                {
                    status = -1;
                    // Resets the delay so the next Show waits for it again.
                    _showDelayTimer = 0;
                    _elementRoot.SetActive(false);
                }
            }
            _timer = Mathf.Clamp(_timer, 0, duration);
            // With a zero duration, alpha jumps straight to the target. Otherwise, with
            // showDuration 0.5 and 0.1 s frames, alpha goes 0.2, 0.4 and so on up to 1.
            if(duration > 0)
            {
                toValue = Mathf.Lerp(0, 1, _timer / duration);
            }
            _canvasGroup.alpha = toValue;
            return status;
        }
    }
}
