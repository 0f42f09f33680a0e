using System;
using UnityEngine;
using UnityEngine.UI;
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.UI
{
    public class TouchCarouselUI : MonoBehaviour
    {

        [SerializeField] private CarouselItem _itemTemplate;                                                // Template for the carousel items, this is the thing creating the info we're dragging around
        [SerializeField] private ScrollRect _scroll;                                                        // The scroll rect the carousel is dragged with
        [SerializeField] private RectTransform _carouselItemParent;                                         // The scroll rect content which all carousel items are put onto (use content size fitter to set the size to be the full size of all the items)

        private ObjectPool<CarouselItem> _itemPool;                                                         // Object pool of carousel items

        private int _itemCount;                                                                             // Number of items we want
        private float _templateWidth;                                                                       // Width of a single carousel item
        [SerializeField] private float _itemSpacing = 20;                                                   // Spacing between carousel items
        [SerializeField] private float _anchorSnapSpeed = 1;                                                // Speed at which we snap to the closest item
        private bool        _isInit = false;                                                                // Has this instance been init?

        [SerializeField] private float _currentVelocity;
        [SerializeField] private float _minimumSnapVelocity;
        [SerializeField] private int _currentSelection;
        [SerializeField] private float _closestGoalPosition;
        [SerializeField] private float _currentPos;

        /// <summary>
        /// Init runs only once, and later enables just re-aim the carousel at the current scene.
        /// Selection is one-based, so the goal is scene index / (count - 1): with 5 items and scene
        /// index 2 it is 0.5. This needs at least two items, since the divisor is count - 1.
        /// </summary>
        private void OnEnable()
        {
            Init();

            int newStartSelect = GameManager.GAME.GetCurrentSceneIndex();
            _currentSelection = newStartSelect + 1;
            float toNormal = 1f / (_itemCount - 1f);
            _closestGoalPosition = toNormal * ((float)_currentSelection - 1);
            _currentPos = _closestGoalPosition;
            _scroll.horizontalNormalizedPosition = _currentPos;
        }

        // Run all the code here
        private void Init()
        {
            // The guard keeps re-enabling from adding a second scroll listener or pool.
            if (_isInit)
                return;                                                                                     // Return if this has already been init
            _isInit = true;

            _scroll.onValueChanged.AddListener(OnScrollRectUpdate);

            // First grab some basic info to use later
            _itemCount = _itemTemplate.GetItemCount();                                                      // Set the item count based on the template
            // The pool is prefilled with one instance per item.
            _itemPool = new ObjectPool<CarouselItem>(_itemTemplate, transform, _itemCount);                 // Build the item pool and fill it up
            _templateWidth = _itemTemplate.ContainerRect.sizeDelta.x;                                       // The width we want to use

            // Determine the size of the content rect based on the number of items
            float itemsPhysicalLength = ((_templateWidth + _itemSpacing) * _itemCount) - _itemSpacing;
            // With width 300, spacing 20 and 5 items this is 320 * 5 - 20 = 1580, with no spacing
            // after the last item.
            _carouselItemParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, itemsPhysicalLength);

            // Determine the distance of the first carouselItem based on the physical length of all items (this will be an outside grow in a direction)
            float startPosition = -itemsPhysicalLength * 0.5f + _templateWidth * 0.5f;

            // Now get em all
            for (int i = 0; i < _itemCount; ++i)
            {
                // now determine the position of the carousel
                float x = startPosition + i * (_templateWidth + _itemSpacing);
                // Items are centered on the content: with the numbers above, start is -790 + 150 =
                // -640, giving -640, -320, 0, 320, 640.
                Vector2 goalPos = new Vector2(x, 0);

                // Now do the actual building of it
                var item = _itemPool.GetInstance<CarouselItem>();
                item.Value.ContainerRect.SetParent(_carouselItemParent);
                item.Value.ContainerRect.anchoredPosition = goalPos;
                item.Value.UpdateInformation(i);
            }
        }

        private void Update()
        {
            float pos = _scroll.horizontalNormalizedPosition;
            _currentPos = pos;
            _currentVelocity = _scroll.velocity.x.Abs();
            bool touchInput = Input.touchCount > 0;
            // Snapping starts only once drag velocity drops below the minimum and no finger is
            // down. Lerping by deltaTime * speed eases toward the goal each frame.
            if (_currentVelocity < _minimumSnapVelocity && !touchInput)
            {
                float x = Mathf.Lerp(pos, _closestGoalPosition, Time.deltaTime * _anchorSnapSpeed);
                _scroll.horizontalNormalizedPosition = x;
            }
        }

        private void OnScrollRectUpdate(Vector2 position)
        {
            // get the current index
            float temp = position.x + 1.5f / (_itemCount - 1f);
            // The 1.5-step offset plus truncation picks the nearest one-based step. With 5 items,
            // x = 0.3 gives (0.3 + 0.375) * 4 = 2.7, so selection is 2 and the goal is 0.25. x =
            // 0.4 gives 3.1, so selection is 3 and the goal is 0.5.
            _currentSelection = (int)(temp * (_itemCount - 1));

            // get the normalized steps
            float toNormal = 1f / (_itemCount - 1f);
            _closestGoalPosition = toNormal * ((float)_currentSelection - 1);
        }
    }
}
