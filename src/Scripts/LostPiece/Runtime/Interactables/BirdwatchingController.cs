/*
 * Runs the birdwatching view. EnterBirdwatching, called by the ambient animation controller,
 * activates the rig aimed at a point, hides the player camera and shows an optional exit button.
 * While the mode is active, Update turns and tilts the rig from input, asks the raycaster for a
 * bird's info, shows its prompt and, on Interact, starts C_DisplayInfoLoop to type out the info
 * lines. _isPromptShowing, _isInfoShowing and _birdInfoDelayTimer together decide whether Interact
 * or Back opens info, closes it or leaves the mode. ExitBirdwatching restores the player camera at
 * once and, after a delay, tells the animation controller, runs the exit action and deactivates
 * the rig root.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Norvonor.LPEngine.Dialogs;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.UI;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Players
{
    //Each Bird needs to have a Bird Info
    public class BirdwatchingController : MonoBehaviour
    {
        [SerializeField] private GameObject _controllerRoot;
        
        [SerializeField] private BirdwatchingRaycaster _raycaster;

        [SerializeField] private BirdwatchingAmbientAnimationController _animationController;
        
        [SerializeField] private Animator _birdwatchingAnimator; //For binocular animations

        [SerializeField] private GameObject _infoRoot;
        [SerializeField] private TextMeshProUGUI _infoText;

        [SerializeField] private Transform _turnAxis;
        
        //Tilt axis is the up-down movement
        [SerializeField] private Transform _tiltAxis;

        [SerializeField] private float _turnSpeed;
        [SerializeField] private float _tiltSpeed;

        [SerializeField] private Vector2 _tiltRange;

        [SerializeField][Header("FOR MOBILE")] private float _mobileSensitivityMod = 1f;

        [SerializeField] private ShowAndHideElement _promptShowAndHideElement;
        [SerializeField] private TextMeshProUGUI _promptText;

        [SerializeField] private BaseAction _onBirdwatchingEntered;
        [SerializeField] private BaseAction _onBirdwatchingExited;

        [SerializeField] private Button _exitBirdwatchingModeButton;
        
        private bool _isBirdwatching;

        private const float _exitBirdwarchingDelay = 0.75f;

        private const string IS_BIRDWATCHING_ANI_PARAM_NAME = "isBirdwatching";

        private static readonly int IS_BIRDWATCHING_ANI_PARAM = Animator.StringToHash(IS_BIRDWATCHING_ANI_PARAM_NAME);
        private const float _birdInfoDelay = 0.5f;
        private float _birdInfoDelayTimer = 0f;
        private bool _isPromptShowing;
        private bool _isInfoShowing;
        private Coroutine _infoShowingCoroutine;

        /// <summary>
        /// Working copies of the serialized speeds, set in Awake; Update uses these.
        /// </summary>
        private float _internalTurnSpeed;
        private float _internalTiltSpeed;

        private BirdwatchingInfo _activeInfo;

        /// <summary>
        /// Tracks whether the exit button holds this controller's listener, so ExitBirdwatching
        /// removes it only once.
        /// </summary>
        private bool _isActiveBirdwatchingExitButton;
        
        public bool IsBirdwatching => _isBirdwatching;

        private void Awake()
        {
            // The rig stays hidden until EnterBirdwatching activates it.
            _controllerRoot.SetActive(false);
            _internalTiltSpeed = _tiltSpeed;
            _internalTurnSpeed = _turnSpeed;
        }

        private void OnEnable()
        {
            if (_exitBirdwatchingModeButton != null && _exitBirdwatchingModeButton.gameObject.activeSelf)
            {
                _exitBirdwatchingModeButton.gameObject.SetActive(false);
                _isActiveBirdwatchingExitButton = false;
            }
        }

        private void OnDisable()
        {
            if (_exitBirdwatchingModeButton != null)
            {
                // Removes every runtime listener on the button, including any added by other code.
                _exitBirdwatchingModeButton.onClick.RemoveAllListeners();
                _isActiveBirdwatchingExitButton = false;
            }
        }
        
        private void OnBirdwatchingExitButtonPressed()
        {
            Debug.Log("HELLO2");
            // Ignores presses until the no-bird delay has built up, and while a prompt or info
            // panel is up. These are the same rules Update applies to Interact and Back.
            if (_birdInfoDelayTimer < _birdInfoDelay) {
                return;
            }

            if (_isBirdwatching && !_isPromptShowing && !_isInfoShowing)
            {
                ExitBirdwatching();
            }
        }
        
        public void EnterBirdwatching(Vector3 lookAtPoint)
        {
            _isBirdwatching = true;
            
            _infoRoot.SetActive(false);
            _promptText.text = "";
            
            _controllerRoot.SetActive(true);
            
            _birdwatchingAnimator.SetBool(IS_BIRDWATCHING_ANI_PARAM, true);
            
            // Aims the root at the point and zeroes both axes, so each session starts looking
            // straight at it.
            _controllerRoot.transform.LookAt(lookAtPoint);
            _turnAxis.localRotation = Quaternion.identity;
            _tiltAxis.localRotation = Quaternion.identity;

            if (_onBirdwatchingEntered != null)
            {
                _onBirdwatchingEntered.DoAction();
            }

            if (GameManager.PLAYER != null)
            {
                GameManager.PLAYER.SetCameraActiveState(false);
            }

            if (_exitBirdwatchingModeButton != null)
            {
                _exitBirdwatchingModeButton.gameObject.SetActive(true);
                // Added on every entry and removed in ExitBirdwatching, so listeners do not pile
                // up across sessions.
                _exitBirdwatchingModeButton.onClick.AddListener(OnBirdwatchingExitButtonPressed);
                _isActiveBirdwatchingExitButton = true;
            }
        }

        void Update()
        {
            // Input is read only while PauseLockCount is below 2; entry itself happens while the
            // ambient controller holds its birdwatching pause.
            if (_isBirdwatching && GameManager.PAUSE.PauseLockCount() < 2)
            {
                float horz = GameManager.INPUT.GetHorizontal();
                _turnAxis.Rotate(Vector3.up, horz * _internalTurnSpeed * Time.deltaTime);
                
                float vert = GameManager.INPUT.GetVertical();
                _tiltAxis.Rotate(Vector3.right, -vert * _internalTiltSpeed * Time.deltaTime);

                // Tilt is clamped after rotating, to the range _tiltRange.x to _tiltRange.y around
                // X.
                _tiltAxis.localRotation = QuaternionUtility.ClampAroundAxisX(_tiltAxis.localRotation, _tiltRange.x, _tiltRange.y);

                // While info is shown, scanning stops and Back closes the panel early. The timer
                // reset makes the next exit wait for the delay again.
                if (_isInfoShowing)
                {
                    HidePrompt();
                    
                    if (GameManager.INPUT.GetBackButtonDown())
                    {
                        if (_infoShowingCoroutine != null)
                        {
                            StopCoroutine(_infoShowingCoroutine);
                            _infoShowingCoroutine = null;
                        }
                        _infoRoot.SetActive(false);
                        _isInfoShowing = false;
                        _birdInfoDelayTimer = 0f;
                    }
                    
                    return;
                }
                
                bool succesfullyScanned = _raycaster.LookForBirds(out BirdwatchingInfo info);

                if (succesfullyScanned)
                {
                    ShowPrompt(info);

                    // Switching to a different bird clears the previous info's timer.
                    if (info != _activeInfo)
                    {
                        if (_activeInfo != null)
                        {
                            //If its not null, and we're changing the active info, clear the timer.
                            _activeInfo.ClearTimer();
                        }
                        _activeInfo = info;
                    }
                }
                else
                {
                    _activeInfo = null;
                    HidePrompt();
                }

                if (_isPromptShowing)
                {
                    //These checks are for when you see a bird.
                    if (GameManager.INPUT.GetInteractDown())
                    {
                        // A running info coroutine blocks a second one.
                        if (_infoShowingCoroutine == null && _activeInfo != null)
                        {
                            var infoTextArray = _activeInfo.InfoText;
                            _infoShowingCoroutine =
                                StartCoroutine(C_DisplayInfoLoop(infoTextArray));

                            // Resetting the timer means that, after the info closes, leaving needs
                            // another 0.5 s with no bird in view.
                            _birdInfoDelayTimer = 0f;
                            _activeInfo.SetSeen(true);
                            HidePrompt();
                        }
                    }

                    // Back while a bird is in view leaves the mode at once.
                    if (GameManager.INPUT.GetBackButtonDown())
                    {
                        HidePrompt();
                        ExitBirdwatching();
                    }
                    
                }
                else
                {
                    //This is when there's no bird around.
                    if (_birdInfoDelayTimer < _birdInfoDelay)
                    {
                        _birdInfoDelayTimer += Time.deltaTime;
                        return;
                    }
                    
                    // The timer only grows while no prompt is showing. At 60 fps it takes about 30
                    // such frames before Interact or Back exits, so a press right after closing
                    // info does not also leave the mode.
                    if (GameManager.INPUT.GetInteractDown() || GameManager.INPUT.GetBackButtonDown())
                    {
                        ExitBirdwatching();
                    }
                }
            }
        }

        private IEnumerator C_DisplayInfoLoop(string[] lines)
        {
            // Falls back to a text speed of 0.1 when no portrait dialog handler is present.
            var portraitLineHandler = FindObjectOfType<PortraitDialogLineHandler>();
            float textSpeed = portraitLineHandler != null ? portraitLineHandler.TextSpeed : 0.1f;
            _isInfoShowing = true;

            _infoRoot.SetActive(true);
            _infoText.text = "";
                
            var lineIndex = 0;

            var dialogSoundPlayer = FindObjectOfType<DialogSoundPlayer>();
            
            //can't skip the first frame?
            yield return 0;
            // After the one-frame wait above, the Interact press that started the coroutine is not
            // read as a skip.
            while (lineIndex < lines.Length)
            {
                var line = lines[lineIndex];

                //set up writeOn
                var writeOn = new TextWriteOnUtility(line, textSpeed);
                
                if (dialogSoundPlayer != null)
                {
                    dialogSoundPlayer.PlaySound("cloanne");
                }
                
                //Write each line
                while (true)
                {
                    // WriteOn returns true when the line is complete; otherwise it outputs this
                    // frame's partial text.
                    if (writeOn.WriteOn(out var str))
                    {
                        break;
                    }
                    _infoText.text = str;

                    // Interact mid-line ends the write-on, and the full line is set below.
                    if (GameManager.INPUT.GetInteractDown())
                    {
                        //can't skip the first frame?
                        yield return 0;
                        break;
                    }

                    yield return 0;
                }

                // Shows the complete line, whether write-on finished or was skipped.
                _infoText.text = writeOn.GetFinalString();
                yield return 0;
                
                //wait to proceed to next line
                while (true)
                {
                    // Only Interact advances to the next line. Back is handled by Update, which
                    // stops this coroutine.
                    if (GameManager.INPUT.GetInteractDown())
                    {
                        lineIndex++;
                        //can't skip the first frame?
                        yield return 0;

                        break;
                    }

                    yield return 0;
                }
            }

            yield return 0;
            // Clearing the handle lets Update start a new info display.
            _infoShowingCoroutine = null;
            _infoRoot.SetActive(false);
            _isInfoShowing = false;
        }

        private void ShowPrompt(BirdwatchingInfo info)
        {
            // Null info leaves the prompt state unchanged.
            if (info != null)
            {
                _isPromptShowing = true;
                _promptText.text = info.PromptText;
                
                _promptShowAndHideElement.Show();
            }
        }

        private void HidePrompt()
        {
            _promptShowAndHideElement.Hide();
            _isPromptShowing = false;
        }
        
        private void ExitBirdwatching()
        {
            // Cleared first so Update stops reading input at once, while the rig stays visible
            // until the delayed coroutine finishes.
            _isBirdwatching = false;

            _birdwatchingAnimator.SetBool(IS_BIRDWATCHING_ANI_PARAM, false);

            if (_isActiveBirdwatchingExitButton)
            {
                _exitBirdwatchingModeButton.gameObject.SetActive(false);
                _exitBirdwatchingModeButton.onClick.RemoveListener(OnBirdwatchingExitButtonPressed);
                _isActiveBirdwatchingExitButton = false;
            }

            if (GameManager.PLAYER != null)
            {
                // The player camera returns at once, while the exit action and the rig
                // deactivation wait for _exitBirdwarchingDelay.
                GameManager.PLAYER.SetCameraActiveState(true);
            }
            
            StartCoroutine(C_ExitBirdwatching());
        }
        
        
        private IEnumerator C_ExitBirdwatching()
        {
            yield return new WaitForSeconds(_exitBirdwarchingDelay);

            // Hands back to the animation controller, which lowers its flag and lifts the pause
            // after its own delay.
            _animationController.ExitBirdwatching();
            
            if (_onBirdwatchingExited != null)
            {
                _onBirdwatchingExited.DoAction();
            }
            
            _controllerRoot.SetActive(false);
        }
    }
}
