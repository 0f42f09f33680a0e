/*
 * Slides interaction labels on and off with one coroutine, which runs while a label is shown or
 * sliding out. DoShow and DoHide only set the wanted text and visibility flag, and DoShow starts
 * the coroutine if none is running. The coroutine eases the text between a start position, offset
 * along the show direction, and the arrangement's goal position. When the text changes, the old
 * text slides out fully before the new text slides in. The new text may use a different
 * arrangement chosen by the provider's args key.
 */
using Norvonor.LPEngine.Actions;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace Norvonor.LPEngine.Interactables
{
    public class SlideOnTextDisplayHandler : Norvonor.LPEngine.UI.BaseTextDisplayHandler
    {
        public const string KEY = "SlideOnText";

        [SerializeField]
        private SlideOnArrangement _defaultSlideOn;
        [SerializeField]
        private float _wordDisplaySpeed = 0.2f;
        [SerializeField]
        private float _wordHideModifier = 2f;
        [SerializeField]
        private BaseAction _onShowAction;
        [SerializeField]
        private BaseAction _onHideAction;
        [SerializeField]
        private SlideOnArrangement[] _altSlideOnArrangements;
        private GameObject _interactionUiRoot;
        private TextMeshProUGUI _interactionText;
        private Vector2 _showDirection;
        private Vector2 _goalPosition;
        private Vector2 _startPosition;
        private Color _activeColor;
        private SlideOnArrangement _activeArrangement;
        private string _overrideArrangementKey = "";
        private bool _showLabel;
        private bool _isShowing;
        private string _activeLabelText;
        private bool _freeToReplace;
        private Coroutine _labelCoroutine;
        private Dictionary<string, SlideOnArrangement> _arrangementDict;

        public override string Key => KEY;

        public override void SetColor(Color color)
        {
            // The color is stored so SetArrangement can apply it to whichever arrangement becomes
            // active next.
            _activeColor = color;
            _interactionText.color = color;
        }

        public override bool IsShowing => _isShowing;

        private void Awake()
        {
            if(_defaultSlideOn != null && _defaultSlideOn.InteractionText != null)
            {
                _activeColor = _defaultSlideOn.InteractionText.color;
            }

            // Arrangements must be initialized before SetArrangement reads their captured goal
            // positions.
            _defaultSlideOn.Init();
            InitializeArrangements();
            SetArrangement(_defaultSlideOn);
        }

        private void OnDisable()
        {
            // Deactivating the object stops the coroutine, so the handle is cleared here to let
            // the next DoShow start a new one.
            _labelCoroutine = null;
        }

        private void InitializeArrangements()
        {
            _arrangementDict = new Dictionary<string, SlideOnArrangement>();
            foreach (var arrangement in _altSlideOnArrangements)
            {
                arrangement.Init();
                // Alternate arrangements start hidden, and on duplicate keys the first one is
                // kept.
                arrangement.Hide();

                string key = arrangement.Key;
                if(!_arrangementDict.ContainsKey(key))
                {
                    _arrangementDict.Add(key, arrangement);
                }
            }
        }

        public override void DoShow(string text, ITextDisplayHandlerArgsProvider argsProvider)
        {
            // The key is read on every show. The coroutine applies it only when it starts or after
            // a full slide-out.
            _overrideArrangementKey = (argsProvider != null) ? argsProvider.GetArgs() : "";

            // This activates the root of the currently active arrangement, before any switch the
            // coroutine may make.
            _interactionUiRoot.gameObject.SetActive(true);
            _activeLabelText = text;
            
            _showLabel = true;
            // A running coroutine picks up the new text and flag on its next frame, so only one
            // coroutine runs at a time.
            if (_labelCoroutine == null)
            {
                _labelCoroutine = StartCoroutine(C_InteractionLabelUpdate());
            }
        }

        public override void DoHide()
        {
            // Only the flag is cleared here; the coroutine slides the text out and then ends. If
            // no coroutine is running, this has no visible effect.
            _showLabel = false;
        }

        private void SetGoals()
        {
            // The start position is the goal offset by the text's sizeDelta, scaled per axis by
            // the show direction. For example, a sizeDelta of 200 by 50 with direction (1, 0)
            // starts 200 units right of the goal.
            _startPosition = _goalPosition + (_interactionText.rectTransform.sizeDelta * _showDirection);
        }

        private void SetArrangement(SlideOnArrangement arrangement)
        {
            // Even re-selecting the same arrangement passes through Hide, which empties its text,
            // so the coroutine sets the text only afterwards.
            if(_activeArrangement != null)
            {
                _activeArrangement.Hide();
            }

            _activeArrangement = arrangement;
            _interactionUiRoot = arrangement.InteractionUiRoot;
            _interactionText = arrangement.InteractionText;
            _showDirection = arrangement.ShowDirection;
            _goalPosition = arrangement.GoalPosition;
            _interactionText.color = _activeColor;

            _activeArrangement.Show();
        }

        private void TrySetOverrideArrangement()
        {
            if(!string.IsNullOrEmpty(_overrideArrangementKey) && _arrangementDict.ContainsKey(_overrideArrangementKey))
            {
                var overrideArrangement = _arrangementDict[_overrideArrangementKey];
                SetArrangement(overrideArrangement);
            } else
            {
                // An empty or unknown key falls back to the default arrangement.
                SetArrangement(_defaultSlideOn);
            }
        }

        private System.Collections.IEnumerator C_InteractionLabelUpdate()
        {
            TrySetOverrideArrangement();

            SetGoals();
            string inProgressLabel = _activeLabelText;
            float timer = 0;
            // Starting with the opposite of the flag makes the first pass fire the show or hide
            // action for the current state.
            bool cachedShowLabel = !_showLabel;
            _interactionText.text = _activeLabelText;

            while(true)
            {
                // _isShowing is true only on frames where the text has fully reached its goal.
                _isShowing = false;
                // The timer stays between 0 and the display speed, so a slide-out starts from
                // wherever the slide-in stopped.
                timer = Mathf.Clamp(timer, 0, _wordDisplaySpeed);
                // The text slides in only while the label is wanted and unchanged. If the label is
                // still wanted but its text changed, it slides out first.
                if (_showLabel && inProgressLabel == _activeLabelText)
                {
                    timer += Time.deltaTime;
                    _isShowing = timer >= _wordDisplaySpeed;
                    Vector2 anchoredPosition = Vector2.Lerp(_startPosition, _goalPosition, timer / _wordDisplaySpeed);
                    _interactionText.rectTransform.anchoredPosition = anchoredPosition;
                } else
                {
                    // Sliding out is faster by the hide modifier. With speed 0.2 and modifier 2, a
                    // fully shown label leaves in 0.1 seconds, with percent going from 0 at the
                    // goal to 1 at the start.
                    timer -= Time.deltaTime * _wordHideModifier;
                    float percent = 1 - (timer / _wordDisplaySpeed);
                    Vector2 anchoredPosition = Vector2.Lerp(_goalPosition, _startPosition, percent);
                    _interactionText.rectTransform.anchoredPosition = anchoredPosition;
                    // Once fully out, the coroutine ends if the label is hidden. Otherwise it
                    // loads the newest text and arrangement and restarts the slide-in from the
                    // start position.
                    if (timer <= 0)
                    {
                        if(!_showLabel)
                        {
                            break;
                        }
                        else
                        {
                            TrySetOverrideArrangement();
                            inProgressLabel = _activeLabelText;
                            _interactionText.text = inProgressLabel;
                            SetGoals();
                            _interactionText.rectTransform.anchoredPosition = _startPosition;
                        }
                    }
                }

                // Changes to the flag are checked once per frame, so a hide followed by a show
                // within the same frame fires neither action.
                if(cachedShowLabel != _showLabel)
                {
                    cachedShowLabel = _showLabel;
                    if(_showLabel)
                    {
                        if(_onShowAction != null)
                        {
                            _onShowAction.DoAction();
                        }
                    }
                    else if(!_showLabel)
                    {
                        if(_onHideAction != null)
                        {
                            _onHideAction.DoAction();
                        }
                    }

                }
                yield return 0;
            }
            // The text is left empty and the handle cleared, so the next DoShow starts a fresh
            // coroutine.
            _interactionText.text = "";
            _labelCoroutine = null;
        }
    }

}
