/*
 * Turns touches into the same stick and button signals that the other input managers provide. Each
 * Update clears the per-frame values and rebuilds them. The first finger acts as a floating
 * joystick anchored where it touched down. A short tap with it or with a second finger reports
 * interact, and a fourth finger touching down reports start. Menu navigation, snapped raw axes and
 * swipe double taps are all derived from the analog values that GetInput leaves in _horizontal and
 * _vertical.
 */
using UnityEngine;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Inputs
{
    public class MobileInputManager : BaseInputManager
    {
        [SerializeField] private float _touchSensitivity = 1f;
        [SerializeField] private float _menuNavDeadzone = 0.9f;
        [SerializeField] private float _rawOutputDeadzone = 0.9f;

        /// <summary>
        /// Used together with _touchSensitivity: at sensitivity 1, dragging one tenth of the
        /// shorter screen side gives full deflection.
        /// </summary>
        private float _baseTouchSensitivity = 10f;
        private int _swipeCount = 0;
        /// <summary>
        /// Direction of the swipe being counted: 0 up, 1 right, 2 down, 3 left.
        /// </summary>
        private int _previousSwipeDirection = - 1;
        private float _doubleSwipeTimer = 0f;
        private const float SWIPE_DELAY = 0.33f;
        private bool _swipeFlag = false;
        /// <summary>
        /// Grows each frame in GetInput and is zeroed whenever GetDirectionalDoubleTap sees no
        /// direction, so it measures how long the stick has been away from centre.
        /// </summary>
        private float _timeSinceLastNonSwipe = 0f;
        private float _horizontal = 0f;
        private float _vertical = 0f;
        private bool _aAction = false;
        private Vector2 _initialTouch;
        private Vector2 _dragPosition;
        private bool _isDragging = false;
        /// <summary>
        /// Touches shorter than this many seconds count as taps for interact.
        /// </summary>
        private float _clickDelay = 0.25f;
        /// <summary>
        /// Drag distance in pixels under which the raw offset is used without scaling.
        /// </summary>
        private float _maxInput = 1f;
        private float _firstTouchTimer = 0f;
        private float _secondTouchTimer = 0f;
        /// <summary>
        /// Set when GetMenuNav reports a direction. It limits navigation to one step per drag and
        /// stops the release of that drag from counting as a tap. Cleared when the first touch
        /// ends.
        /// </summary>
        private bool _menuNavFired = false;
        private float _interactDelayFrames = 0f;
        private bool _invertXAxis = false;

        public float MenuNavDeadzone { get => _menuNavDeadzone; set => _menuNavDeadzone = value; }
        public float TouchSensitivity { get => _touchSensitivity; set => _touchSensitivity = value; }
        public bool IsDragging { get => _isDragging; }
        public Vector2 InitialTouch { get => _initialTouch; }
        public Vector2 DragPosition { get => _dragPosition; }

        public override bool CheckForAnyInput()
        {
            if(Input.touchCount > 0)
            {
                return true;
            }

            return false;
        }

        public override bool InvertXAxis { get => _invertXAxis; set => _invertXAxis = value; }

        public override float GetHorizontal()
        {
            return _horizontal;
        }

        public override float GetHorizontalRaw()
        {
            float rawValue = 0f;

            // Snaps the analog value to -1, 0 or 1; with the 0.9 default, 0.95 gives 1 and 0.5
            // gives 0.
            if (_horizontal > _rawOutputDeadzone)
            {
                rawValue = 1;
            }
            else if (_horizontal < -_rawOutputDeadzone)
            {
                rawValue = -1;
            }

            return rawValue;
        }

        public override float GetVertical()
        {
            return _vertical;
        }

        public override float GetVerticalRaw()
        {
            float rawValue = 0f;

            if(_vertical > _rawOutputDeadzone)
            {
                rawValue = 1;
            } else if (_vertical < -_rawOutputDeadzone)
            {
                rawValue = -1;
            }

            return rawValue;
        }

        public override bool GetDirectionalDoubleTap(out int direction){
            direction = -1;

            float x = GetHorizontal();
            float y = GetVertical();

            if(Mathf.Abs(x) > 0.1f)
            {
                direction = x > 0 ? 1 : 3;
            }

            // Vertical is tested second, so it wins when both axes exceed 0.1.
            if (Mathf.Abs(y) > 0.1f)
            {
                direction = y > 0 ? 0 : 2;
            }

            // A centred frame re-arms counting and restarts the time since the stick was last
            // centred.
            if (direction < 0)
            {
                _timeSinceLastNonSwipe = 0f;
                _swipeFlag = false;
            }

            // After SWIPE_DELAY seconds without a counted swipe, a partial count is discarded.
            if(_doubleSwipeTimer < SWIPE_DELAY)
            {
                _doubleSwipeTimer += Time.deltaTime;
            }
            else
            {
                _previousSwipeDirection = -1;
                _swipeCount = 0;
            }

            // A frame counts only if the stick left the centre within the last SWIPE_DELAY
            // seconds, so slow drags do not register as swipes.
            if (_timeSinceLastNonSwipe <= SWIPE_DELAY && direction >= 0)
            {
                _doubleSwipeTimer = 0f;

                if (_previousSwipeDirection != direction)
                {
                    _swipeCount = 0;
                    _previousSwipeDirection = direction;
                }

                // _swipeFlag allows one count per continuous swipe; two counted swipes in the same
                // direction return true and clear the count.
                if (!_swipeFlag)
                {
                    ++_swipeCount;
                    _swipeFlag = true;
                }

                if (_swipeCount > 1)
                {
                    _previousSwipeDirection = -1;
                    _swipeCount = 0;
                    return true;
                }
            }
            

            return false;
        }

        public override void SetInteractDelay(int frames)
        {
            // Frames are stored in a float and counted down by one in Update.
            _interactDelayFrames = frames;
        }

        public override bool GetInteractDown()
        {
            if(_interactDelayFrames > 0)
            {
                return false;
            }

            return _aAction;
        }

        public override bool GetMenuNav(out int direction)
        {
            direction = -1;

            if (!_menuNavFired)
            {
                // Horizontal is checked first and wins when both axes pass the deadzone.
                float absX = Mathf.Abs(_horizontal);
                float absY = Mathf.Abs(_vertical);

                if (absX > _menuNavDeadzone)
                {
                    direction = _horizontal > 0 ? 1 : 3;
                    _menuNavFired = true;
                    return true;
                }

                if (absY > _menuNavDeadzone)
                {
                    direction = _vertical > 0 ? 0 : 2;
                    _menuNavFired = true;
                    return true;
                }
            }
            

            return false;
        }

        public override bool GetBackButtonDown()
        {
            return false;
        }

        public override bool GetStartButtonDown()
        {
            // Touch index 3 is the fourth finger, so start fires on the frame a fourth
            // simultaneous touch begins.
            if (Input.touchCount > 3)
            {
                if(Input.GetTouch(3).phase == TouchPhase.Began) {
                    return true;
                }
            }

            return false;
        }

        void Update()
        {
            if(_interactDelayFrames > 0)
            {
                _interactDelayFrames--;
            }

            GetInput();
        }

        private void GetInput() {
            _timeSinceLastNonSwipe += Time.deltaTime;

            // Values are rebuilt every frame, so each reading holds only for the frame in which it
            // was computed.
            _horizontal = 0f;
            _vertical = 0f;
            _aAction = false;

            if (Input.touchCount > 0)
            {
                FirstTouch(0);
            }
            else
            {
                _firstTouchTimer = 0f;
            }

            if (Input.touchCount > 1)
            {
                // _secondTouchTimer runs while a second finger is down and resets once it lifts,
                // so only a release within _clickDelay counts as a tap.
                SecondTouch(1);
            } else
            {
                _secondTouchTimer = 0f;
            }
        }

        private void SecondTouch(int touchId)
        {
            _secondTouchTimer += Time.deltaTime;

            if(Input.touchCount > 0)
            {
                if (Input.GetTouch(touchId).phase == TouchPhase.Ended && _secondTouchTimer < _clickDelay)
                {
                    _aAction = true;
                }
                
            } 
        }

        private void FirstTouch(int touchId)
        {
            _firstTouchTimer += Time.deltaTime;

            // Record initial touch position.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(touchId).phase == TouchPhase.Began)
                {
                    // A new Began touch is ignored while a drag is in progress, so the original
                    // anchor is kept.
                    if(!_isDragging)
                    {
                        _isDragging = true;
                        _initialTouch = Input.GetTouch(touchId).position;
                    }
                }
            }

            // Determine direction of movement:
            if (_isDragging)
            {
                _dragPosition = Input.GetTouch(touchId).position;

                Vector2 directionVector;

                if(Vector2.Distance(_initialTouch, _dragPosition) < _maxInput)
                {
                    directionVector = new Vector2(_dragPosition.x - _initialTouch.x, _dragPosition.y - _initialTouch.y);
                } else
                {
                    directionVector = new Vector2(_dragPosition.x - _initialTouch.x, _dragPosition.y - _initialTouch.y);

                    float smallestDimension = Screen.width < Screen.height ? Screen.width : Screen.height;
                    // Scales pixels by the shorter screen side. On a 1080 x 1920 screen at
                    // sensitivity 1, a 54 px drag to the right gives 54 / 1080 x 1 x 10 = 0.5
                    // horizontal. Any drag longer than 108 px is normalized to length 1 below.
                    directionVector *= (1f / smallestDimension) * _touchSensitivity * _baseTouchSensitivity;
                }

                if (directionVector.magnitude > 1f)
                {
                    directionVector.Normalize();
                }

                _horizontal = directionVector.x;
                _vertical = directionVector.y;
            }

            // Stop tracking input.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(touchId).phase == TouchPhase.Ended || Input.GetTouch(touchId).phase == TouchPhase.Canceled)
                {
                    // Interact fires only for a quick Ended touch that did not trigger menu
                    // navigation; a Canceled touch just ends the drag.
                    if(_firstTouchTimer < _clickDelay && !_menuNavFired && Input.GetTouch(touchId).phase == TouchPhase.Ended)
                    {
                        _aAction = true;
                    }

                    _isDragging = false;
                    _menuNavFired = false;
                }
            }
        }
    }
}
