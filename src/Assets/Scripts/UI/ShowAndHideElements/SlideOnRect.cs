using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.UI
{
    public class SlideOnRect : ShowAndHideElement
    {
        [SerializeField] private GameObject _slideOnRoot;
        [SerializeField] private RectTransform _slideOnRect;
        [SerializeField] private Vector2 _showDirection;
        [SerializeField] private float _wordDisplaySpeed = 1;
        [SerializeField] private float _wordHideModifier = 2f;

        private bool _isInitialized = false;
        private Vector3 _startPosition;
        private Vector2 _goalPosition;
        private float _timer;

        public override void Init()
        {
            _goalPosition = _isInitialized ? _goalPosition : _slideOnRect.anchoredPosition;
            _isInitialized = true;
            _startPosition = _goalPosition + _slideOnRect.sizeDelta * _showDirection;
            _slideOnRect.anchoredPosition = _startPosition;
            _slideOnRoot.SetActive(false);
        }

        // returns if its finished
        public override bool Show()
        {
            if(_isInitialized == false)
            {
                Init();
            }
            _slideOnRoot.SetActive(true);
            int status = UpdateRectPosition(true);
            return (status == 1);
        }

        // returns if its finished
        public override bool Hide()
        {
            int status = UpdateRectPosition(false);
            if (status == -1)
            {
                _slideOnRoot.SetActive(false);
                return true;
            }
            return false;
        }

        // resets everything to pristine state
        public override void Clear()
        {
            _timer = 0;
            _slideOnRect.anchoredPosition = _startPosition;
            _slideOnRoot.SetActive(false);
        }

        private int UpdateRectPosition(bool isShowing)
        {
            int status = 0;
            if (isShowing)
            {
                float deltaTime = Time.deltaTime;
                _timer = _timer + deltaTime;
            }
            else
            {
                float deltaTime = Time.deltaTime * _wordHideModifier;
                _timer = _timer - deltaTime;
            }
            float t = _timer / _wordDisplaySpeed;
            Vector3 nextPos = Vector3.Lerp(_startPosition, _goalPosition, t);
            _slideOnRect.anchoredPosition = nextPos;

            if(t <= 0)
            {
                status = -1;
            }
            else if(t >= 1)
            {
                status = 1;
            }

            _timer = Mathf.Clamp(_timer, 0, _wordDisplaySpeed);

            return status;
        }
    }
}
