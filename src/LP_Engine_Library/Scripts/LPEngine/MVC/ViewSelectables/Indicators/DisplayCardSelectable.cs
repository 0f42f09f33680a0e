/*
 * A carousel selectable: cards sit side by side under one parent, and the parent slides left by
 * one card spacing per step as navigation or buttons change the current index. Moves are animated
 * by a coroutine, and new moves are ignored until it ends. An optional indicator mirrors the index
 * and can also set it directly, in which case the parent jumps without animation. OnViewOpened
 * resets to the first card, and OnDisable restores the parent's position so the next opening
 * starts from the same place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.Inputs;

namespace Norvonor.LPEngine.MVC
{
    public class DisplayCardSelectable : BaseViewSelectable
    {
        [Header("DISPLAY CARD VALUES")]
        [SerializeField] private RectTransform[] _cards;
        [SerializeField] private RectTransform _cardParent;
        [SerializeField] private float _cardSpacing = 500;
        [SerializeField] private float _transitionTime = 0.5f;
        [SerializeField] private ContextSoundPlayer.SoundKey _soundKey = ContextSoundPlayer.SoundKey.CarouselClick;
        [SerializeField] private BaseCurrentSelectionIndicator _indicator;

        /// <summary>
        /// Parent position for card 0, captured in OnViewOpened after layout; every goal position
        /// is computed from it.
        /// </summary>
        private Vector2 _originalPosition;
        private BaseView _view;
        private int _currentIndex;
        /// <summary>
        /// True while the movement coroutine runs; input and button presses are ignored meanwhile.
        /// </summary>
        private bool _isInTransition;
        private Coroutine _movementCoroutine;

        public override void OnViewOpened(BaseView view)
        {
            base.OnViewOpened(view);

            _view = view;
            _currentIndex = 0;
            if (_indicator != null)
            {
                _indicator.Init(_cards.Length);
                _indicator.SetIndex(_currentIndex);

                // Unsubscribing before subscribing keeps a single handler when the view is opened
                // repeatedly.
                _indicator.OnSelectionIndicatorChanged -= OnSelectionIndicatorChanged;
                _indicator.OnSelectionIndicatorChanged += OnSelectionIndicatorChanged;
            }

            for (int i = 0; i < _cards.Length; i++)
            {
                var card = _cards[i];
                card.gameObject.SetActive(true);
                card.SetParent(_cardParent);
                // Cards are laid out left to right from the parent's origin; for example, with
                // spacing 500 the third card sits at x = 1000.
                card.localPosition = Vector3.zero + _cardSpacing * i * Vector3.right;
                
                if (i == 0)
                {
                    card.localPosition = Vector3.zero + _cardSpacing * i * Vector3.right;
                }
                else
                {
                    card.localPosition = Vector3.zero + _cardSpacing * i * Vector3.right;
                }
            }

            _originalPosition = _cardParent.anchoredPosition;
        }

        private void OnSelectionIndicatorChanged(int obj)
        {
            // Indices chosen through the indicator are clamped and applied by jumping the parent
            // straight to the goal, without the coroutine or its sound.
            _currentIndex = Mathf.Clamp(obj, 0, _cards.Length - 1);
            // Example: spacing 500 and index 2 put the parent 1000 units left of its original
            // position, bringing the third card to where the first one was.
            Vector2 goalPosition = _originalPosition + (_currentIndex * _cardSpacing * Vector2.left);
            _cardParent.anchoredPosition = goalPosition;
        }

        private void OnDisable()
        {
            // Stopping the coroutine leaves _isInTransition set, so it is cleared explicitly; the
            // parent is then put back at its original position for the next opening.
            if (_movementCoroutine != null)
            {
                StopCoroutine(_movementCoroutine);
                _movementCoroutine = null;
            }
            _isInTransition = false;
            if (_indicator != null)
            {
                _indicator.OnSelectionIndicatorChanged -= OnSelectionIndicatorChanged;
            }
            _cardParent.anchoredPosition = _originalPosition;
        }

        public override bool OnSelectedUpdate(out BaseViewSelectable newSelection)
        {
            // The connections provider is consulted first and its result is passed back unchanged,
            // so leaving the carousel still works during a transition.
            bool newSelected = base.OnSelectedUpdate(out newSelection);
            
            if (_isInTransition)
            {
                return newSelected;
            }

            if (GameManager.INPUT.GetMenuNav(out int nav))
            {
                // Right advances and Left goes back, but only within the card range; at either end
                // the press does nothing.
                if (nav == (int)BaseInputManager.NavDirections.Right && _currentIndex < _cards.Length - 1)
                {
                    _currentIndex++;
                    if (_indicator != null)
                    {
                        // The indicator moves at once, and again when the coroutine ends.
                        _indicator.SetIndex(_currentIndex);
                    }
                    _movementCoroutine = StartCoroutine(C_MovementCoroutine());
                }
                else if (nav == (int)BaseInputManager.NavDirections.Left && _currentIndex > 0)
                {
                    _currentIndex--;
                    if (_indicator != null)
                    {
                        _indicator.SetIndex(_currentIndex);
                    }
                    _movementCoroutine = StartCoroutine(C_MovementCoroutine());
                }
            }

            return newSelected;
        }

        public override bool OnInteract()
        {
            return false;
        }

        /// <summary>
        /// Same stepping rules as navigation input, but the indicator is only updated when the
        /// movement finishes.
        /// </summary>
        public void ChangeValue(int direction)
        {
            if (_isInTransition)
            {
                return;
            }

            if (direction == (int)BaseInputManager.NavDirections.Right && _currentIndex < _cards.Length - 1)
            {
                _currentIndex++;
                _movementCoroutine = StartCoroutine(C_MovementCoroutine());
            }
            else if (direction == (int)BaseInputManager.NavDirections.Left && _currentIndex > 0)
            {
                _currentIndex--;
                _movementCoroutine = StartCoroutine(C_MovementCoroutine());
            }
        }

        private IEnumerator C_MovementCoroutine()
        {
            _isInTransition = true;
            float timer = 0;
            // The start is the parent's current position rather than a computed one, so the slide
            // begins from wherever the parent is.
            Vector2 startingPosition = _cardParent.anchoredPosition;
            Vector2 goalPosition = _originalPosition + (_currentIndex * _cardSpacing * Vector2.left);
            if (_view != null && _view.Context != null)
            {
                // The sound plays through the owning view's context, so nothing plays until
                // OnViewOpened has stored the view.
                _view.Context.PlaySound(_soundKey);
            }

            while (timer < _transitionTime)
            {
                timer += Time.deltaTime;
                // Example: with a 0.5 s transition, at timer 0.25 the parent is halfway; a
                // transition time of 0 or less skips the loop.
                Vector2 desiredPosition = Vector2.Lerp(startingPosition, goalPosition, timer / _transitionTime);
                _cardParent.anchoredPosition = desiredPosition;
                yield return null;
            }

            // Snapping to the goal also covers the case where the loop never ran.
            _cardParent.anchoredPosition = goalPosition;
            _movementCoroutine = null;
            _isInTransition = false;
            if (_indicator != null)
            {
                _indicator.SetIndex(_currentIndex);
            }
        }
    }
}
