/*
 * Reads the keyboard through named Unity input axes and buttons and turns the raw readings into
 * higher-level signals. Interact, back and start presses are muted for a number of frames set by
 * SetInteractDelay and counted down in Update. GetDirectionalDoubleTap runs a state machine,
 * advanced once per call, that fires when the same direction is pressed, released and pressed
 * again within DOUBLE_TAP_WINDOW seconds. A cooldown follows each reset.
 */
using UnityEngine;
using Norvonor.LPEngine.Utilities;
using System;

namespace Norvonor.LPEngine.Inputs
{
    public class KeyboardInputManager : BaseInputManager
    {
        /// <summary>
        /// Seconds allowed from the first press to the second press; one timer runs through both
        /// the release wait and the second-press wait.
        /// </summary>
        [SerializeField] float DOUBLE_TAP_WINDOW = 0.2f;
        private const float DOUBLE_TAP_COOLDOWN = 0.3f;
        private const string _horizontalAxis = "Horizontal_Keyboard";
        private const string _verticalAxis = "Vertical_Keyboard";
        private const string _startButton = "Start_Keyboard";
        private const string _interactButton = "Interact_Keyboard";
        private const string _backButton = "Back_Keyboard";
        /// <summary>
        /// Double-tap state: -1 waits for a full release, 0 waits for a full press, 1 waits for
        /// that press to be released, and 2 waits for the second press.
        /// </summary>
        private int _doubleTapState = 0;
        /// <summary>
        /// Direction of the first press: 0 up, 1 right, 2 down, 3 left, -1 none.
        /// </summary>
        private int _doubleTapPrimerDirection = -1;
        private float _doubleTapTimer = 0f;
        private int _interactDelayFrames = 0;
        /// <summary>
        /// Starts at 0, so the first 0.3 s of calls return false; it only advances while
        /// GetDirectionalDoubleTap is being called.
        /// </summary>
        private float _doubleTapCoolDownTimer = 0f;

        protected bool _invertXAxis = false;

        protected int DoubleTapState { get => _doubleTapState; set => _doubleTapState = value; }

        public override bool CheckForAnyInput()
        {
            if (Input.GetButtonDown(_startButton) ||
                Input.GetButtonDown(_backButton) ||
                Input.GetButtonDown(_interactButton))
            {
                return true;
            }

            if (GetHorizontalRaw().Abs() > 0.1f)
            {
                return true;
            }

            if (GetVerticalRaw().Abs() > 0.1f)
            {
                return true;
            }

            return false;
        }

        public override bool InvertXAxis { get => _invertXAxis; set => _invertXAxis = value; }

        public override float GetHorizontal()
        {
            return Input.GetAxis(_horizontalAxis);
        }

        public override float GetHorizontalRaw()
        {
            return Input.GetAxisRaw(_horizontalAxis);
        }

        public override float GetVertical()
        {
            return Input.GetAxis(_verticalAxis);
        }

        public override float GetVerticalRaw()
        {
            return Input.GetAxisRaw(_verticalAxis);
        }

        public override void SetInteractDelay(int frames)
        {
            _interactDelayFrames = frames;
        }

        private void Update()
        {
            // Counts down once per frame, and the button queries below return false until it
            // reaches 0.
            if (_interactDelayFrames > 0)
            {
                _interactDelayFrames--;
            }
        }

        public override bool GetInteractDown()
        {
            if (_interactDelayFrames > 0)
            {
                return false;
            }

            return Input.GetButtonDown(_interactButton);
        }

        public override bool GetBackButtonDown()
        {
            if (_interactDelayFrames > 0)
            {
                return false;
            }

            return Input.GetButtonDown(_backButton);
        }

        public override bool GetStartButtonDown()
        {
            if (_interactDelayFrames > 0)
            {
                return false;
            }

            return Input.GetButtonDown(_startButton);
        }

        public override bool GetMenuNav(out int direction)
        {
            float x = GetHorizontalRaw();
            float y = GetVerticalRaw();
            return GetMenuNav(x, y, out direction);
        }

        public override bool GetDirectionalDoubleTap(out int direction) {
            direction = -1;

            // After every reset the method reports nothing until DOUBLE_TAP_COOLDOWN seconds of
            // frame time have passed across its calls.
            if(_doubleTapCoolDownTimer < DOUBLE_TAP_COOLDOWN) {
                _doubleTapCoolDownTimer += Time.deltaTime;
                return false;
            }

            float x = GetHorizontalRaw();
            float y = GetVerticalRaw();
            Vector2 currentInput = new Vector2(x, y);

            void CaseNeg1() {
                // Only a complete release, with both axes exactly 0, re-arms the detector.
                if(currentInput.sqrMagnitude <= 0) {
                    _doubleTapState = 0;
                }
            }

            void Case0() {
                // Requires a full press: a raw axis of ±1 gives sqrMagnitude 1, so smaller values
                // are ignored. On a tie such as (1, 1) the vertical branch wins and the direction
                // is 0.
                if(currentInput.sqrMagnitude >= 1) {
                    _doubleTapState = 1;

                    float absX = Mathf.Abs(currentInput.x);
                    float absY = Math.Abs(currentInput.y);

                    if(absX > absY) {
                        _doubleTapPrimerDirection = currentInput.x > 0 ? 1 : 3;
                    } else {
                        _doubleTapPrimerDirection = currentInput.y > 0 ? 0 : 2;
                    }
                }
            }

            void Case1() {
                if(currentInput.sqrMagnitude <= 0) {
                    _doubleTapState = 2;
                }

                // The timer keeps running into state 2 instead of restarting, so DOUBLE_TAP_WINDOW
                // limits the whole press-release-press sequence. With the 0.2 s default, a 0.08 s
                // hold and a 0.07 s gap reach the second press at 0.15 s, and that press can fire.
                _doubleTapTimer += Time.deltaTime;

                if(_doubleTapTimer > DOUBLE_TAP_WINDOW) {
                    ResetDoubleTap();
                }
            }

            bool Case2() {
                if(currentInput.sqrMagnitude >= 1) {
                    float absX = Mathf.Abs(currentInput.x);
                    float absY = Math.Abs(currentInput.y);

                    int newDir = -1;

                    if (absX > absY) {
                        newDir = currentInput.x > 0 ? 1 : 3;
                    } else {
                        newDir = currentInput.y > 0 ? 0 : 2;
                    }

                    // A second press in another direction cancels the sequence instead of starting
                    // a new one.
                    if(newDir == _doubleTapPrimerDirection) {
                        return true;
                    } else {
                        ResetDoubleTap();
                        return false;
                    }
                }

                _doubleTapTimer += Time.deltaTime;

                if(_doubleTapTimer > DOUBLE_TAP_WINDOW) {
                    ResetDoubleTap();
                }

                return false;
            }

            bool readyToFire = false;
            switch (_doubleTapState) {
                case -1:
                    CaseNeg1();
                    break;

                case 0:
                    Case0();
                    break;

                case 1:
                    Case1();
                    break;

                case 2:
                    readyToFire = Case2();
                    // The primer direction is copied out before ResetDoubleTap clears it, and the
                    // reset also restarts the cooldown.
                    if(readyToFire) {
                        direction = _doubleTapPrimerDirection;
                        ResetDoubleTap();
                    }
                    break;
            }

            return readyToFire;
        }

        private void ResetDoubleTap() {
            _doubleTapPrimerDirection = -1;
            _doubleTapTimer = 0;
            _doubleTapState = -1;

            _doubleTapCoolDownTimer = 0f;
        }
    }
}
