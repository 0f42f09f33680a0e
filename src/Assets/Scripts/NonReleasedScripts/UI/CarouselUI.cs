using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Norvonor.LPEngine.UI
{
	/// <summary>
	/// A general UI carousel component that uses interchangeable CarouselItems.
	/// </summary>
	public class CarouselUI : MonoBehaviour
	{
		/// <summary>
		/// The carousel item template to use for the carousel.
		/// </summary>
		[SerializeField] CarouselItem _itemTemplate;
		
		/// <summary>
		/// The carousel container bounds.
		/// </summary>
		[SerializeField] RectTransform _containerBounds;
		
		/// <summary>
		/// The carousel item parent to transform during motion.
		/// </summary>
		[SerializeField] RectTransform _itemParent;
		
		/// <summary>
		/// The animation duration of the index change.
		/// </summary>
		[SerializeField] float _animationDuration = 1f;
		
		/// <summary>
		/// The animation interpolation curve of the index change.
		/// </summary>
		[SerializeField] AnimationCurve _animationCurve = AnimationCurve.EaseInOut(0,0,1,1);
		
		// The carousel item instance pool.
		private ObjectPool<CarouselItem> _itemPool;

		// The visible carousel item instances.
		private ObjectPoolItem<CarouselItem>[] _carouselItems = new ObjectPoolItem<CarouselItem>[5];

		/// Anchored positions where each index item should reside
		/// when the game begins.
		private Vector3 _farLeftTarget;
		/// <summary>
		/// Slot order in _carouselItems matches these five targets; slot 2 is the center.
		/// </summary>
		private Vector3 _leftTarget;
		private Vector3 _centerTarget;
		private Vector3 _rightTarget;
		private Vector3 _farRightTarget;

		/// Target distance setting
		private float _targetDistance;

		/// The current item index and a reference to the max value.
		private int _itemIndex;
		private int _maxItem;

		/// The goal item index, to transform toward during loop.
		private int _goalIndex;

		/// The carousel animation coroutine
		private Coroutine _carouselAnimationCoroutine;
		
		/// <summary>
		/// On awake
		/// </summary>
		private void Awake()
		{
			Init();
		}

		/// <summary>
		/// On disable, drop the stopped animation and stay at the current index
		/// </summary>
		private void OnDisable()
		{
			if (_carouselAnimationCoroutine != null)
			{
				StopCoroutine(_carouselAnimationCoroutine);
				_carouselAnimationCoroutine = null;
			}
			// The goal is reset to the current index so the running check in MoveCarousel does not
			// reject every later move.
			_goalIndex = _itemIndex;
		}

		/// <summary>
		/// Init the carousel and generate the desired item count
		/// </summary>
		private void Init()
		{
			_maxItem = _itemTemplate.GetItemCount();
			_itemPool = new ObjectPool<CarouselItem>(_itemTemplate, _itemParent, 4);
			
			InitializeTargetsHorizontal();

			var targets = new []
			{
				_farLeftTarget,
				_leftTarget, 
				_centerTarget, 
				_rightTarget,
				_farRightTarget
			};
			for (var c = 0; c < _carouselItems.Length; c++)
			{
				_carouselItems[c] = _itemPool.GetInstance<CarouselItem>();
				// Slot c starts at targets[c], so the array order equals the on-screen order from
				// far left to far right.
				_carouselItems[c].Value.ContainerRect.anchoredPosition = targets[c];
			}

			// Initialize the item index at 0.
			// By default this will set the target indexes at (-2, 2), although
			// the view starts at index 0
			SetIndex(0);
		}
		
		/// <summary>
		/// Set the target transforms of the containers to transform when the carousel repositions.
		/// </summary>
		private void InitializeTargetsHorizontal()
		{
			_centerTarget = _containerBounds.anchoredPosition;

			// Spacing is half the container width plus half the item width. For example, a 800
			// wide container and a 400 wide item give 400 + 200 = 600, so left is center - 600 and
			// far left is center - 1200.
			_targetDistance = _containerBounds.sizeDelta.x * 0.5f;
			_targetDistance += _itemTemplate.ContainerRect.sizeDelta.x * 0.5f;
			
			_leftTarget = _centerTarget + _targetDistance * Vector3.left;
			_farLeftTarget = _leftTarget + _targetDistance * Vector3.left;
			
			_rightTarget = _centerTarget + _targetDistance * Vector3.right;
			_farRightTarget = _rightTarget + _targetDistance * Vector3.right;
		}

		public CarouselItem GetCurrentSelection()
		{
			// Slot 2 is the center item.
			return _carouselItems.Length >= 3 && _carouselItems[2] != null ? _carouselItems[2].Value : null;
		}
		
		/// <summary>
		/// Move the carousel by the specified direction.
		/// </summary>
		/// <param name="direction">The direction to transform the carousel.</param>
		/// <returns>The result of the operation.</returns>
		public bool MoveCarousel(int direction)
		{
			// Ignore if ongoing or inactive
			if (_itemIndex != _goalIndex || !gameObject.activeInHierarchy)
			{
				// A step is still running, so only one step is accepted at a time.
				return false;
			}

			var inGoal = _goalIndex + direction;
			// Valid indices are 0 to _maxItem - 1, taken from the template's GetItemCount.
			if (inGoal < 0 || inGoal >= _maxItem)
			{
				return false;
			}
			
			// Otherwise, set the new index
			_goalIndex = inGoal;
			
			// Start transforming to the new goal, if not null
			// and we aren't already transforming
			if (_carouselAnimationCoroutine == null && _goalIndex != _itemIndex && gameObject.activeInHierarchy)
			{
				_carouselAnimationCoroutine = StartCoroutine(C_CarouselAction());
			}

			return true;
		}

		/// <summary>
		/// Animates the transformation of carousel items from old position to new position 
		/// using an interpolation curve.
		/// </summary>
		/// <remarks> 
		/// This will replace (and recycle) an outgoing item, in preparation for the next
		/// step in the loop. Will also update the index of all other items in the loop.
		/// </remarks>
		/// <returns>IEnumerator for the coroutine lifecycle</returns>
		private IEnumerator C_CarouselAction()
		{
			// Record max distance the items must travel
			var maxDistance = Mathf.Abs(_itemIndex - _goalIndex);
			
			while (_itemIndex != _goalIndex)
			{
				// Determine direction and new item index
				var direction = _itemIndex < _goalIndex ? 1 : -1;
				var newItemIndex = _itemIndex + direction;

				// Record distance from new item index and check for max
				var localDistance = Mathf.Abs(_itemIndex - _goalIndex);
				if (localDistance > maxDistance)
				{
					maxDistance = localDistance;
				}

				// Using the max running max distance, interpolate from the current
				// parent transform position to the new position
				var startPosition = _itemParent.anchoredPosition;
				// A forward step (+1) moves the parent one spacing to the left; a backward step
				// moves it one spacing to the right.
				var endPosition = startPosition + _targetDistance * direction * Vector2.left;
				
				// Lerp over duration to the target position
				var timer = 0f;
				// maxDistance is at least 1 inside the loop, so this never divides by zero. The
				// duration is shared across the run: a duration of 1 over 3 steps gives about 0.33
				// seconds per step.
				var goalTime = _animationDuration / maxDistance;
				while (timer < goalTime)
				{
					timer += Time.deltaTime;

					// Evaluate
					var easeTime = _animationCurve.Evaluate(timer / goalTime);
					// The timer can pass goalTime on the last frame, so the ratio can exceed 1 and
					// the unclamped lerp can overshoot. The parent is snapped to endPosition after
					// the loop.
					var lerpTarget = Vector2.LerpUnclamped(startPosition, endPosition, easeTime);

					// Set the anchored position to transform and animate
					_itemParent.anchoredPosition = lerpTarget;

					// Loop through the list of carousel items and update their animation state.
					// Since the carousel items are transforming, we want to animate their individual 
					// transitional states to imply the current items inner states.
					for (var c = 0; c < _carouselItems.Length; c++)
					{
						var carouselItem = _carouselItems[c] != null ? _carouselItems[c].Value : null;
						if (carouselItem != null)
						{
							carouselItem.UpdateIndexPosition(easeTime, newItemIndex, direction);
						}
					}
					
					// Skip to next frame
					yield return 0;
				}
				
				// On loop completion, set index and reset item parent transform to their original 
				// alignment (i.e. 0,0). On reset, also move the outgoing index item out of range
				// to bring it back to a fresh state for the next loop pass.
				_itemIndex = newItemIndex;
				_itemParent.anchoredPosition = endPosition;
				if (direction == -1)
				{
					// Moving backwards, the far-right slot leaves view and is reused at the far
					// left. Its position is relative to the parent, so the parent offset is
					// subtracted. For example, newItemIndex 3 makes it show item 1.
					_carouselItems[^1].Value.ContainerRect.anchoredPosition = (Vector2)_farLeftTarget - _itemParent.anchoredPosition;
					_carouselItems[^1].Value.UpdateInformation(newItemIndex - 2);
				}
				else
				{
					// Moving forwards, slot 0 leaves view and is reused at the far right, showing
					// newItemIndex + 2.
					_carouselItems[0].Value.ContainerRect.anchoredPosition = (Vector2)_farRightTarget - _itemParent.anchoredPosition;
					_carouselItems[0].Value.UpdateInformation(newItemIndex + 2);
				}

				// Shift the array elements over by one based on direction
				var replacements = new List<ObjectPoolItem<CarouselItem>>(_carouselItems);
				for (var c = 0; c < _carouselItems.Length; c++)
				{
					var targetIndex = c - direction;
					if (targetIndex < 0)
					{
						targetIndex = _carouselItems.Length - 1;
					}
					else if (targetIndex >= _carouselItems.Length)
					{
						targetIndex = 0;
					}

					_carouselItems[targetIndex] = replacements[c];
				}
				
				// Finish cycle
				yield return 0;
			}

			// Coroutine complete, set null for future cycles
			_carouselAnimationCoroutine = null;
		}

		/// <summary>
		/// Reset carousel items to the desired index.
		/// </summary>
		/// <param name="index">The index to reset the carousel to.</param>
		public void SetIndex(int index)
		{
			// Update indexes
			_itemIndex = index;
			_goalIndex = index;
			// Slots get index - 2 through index + 2, so near either end UpdateInformation receives
			// indices outside 0 to count - 1. For example, index 0 gives -2 and -1.
			var start = index - 2;

			// Initialze infrastructure
			foreach (var item in _carouselItems)
			{
				item.Value.UpdateInformation(start);
				start += 1;
			}
		}
	}
}
