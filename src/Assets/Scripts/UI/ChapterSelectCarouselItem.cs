/*
 * Displays one chapter entry in a carousel: UpdateInformation binds it to an index in the chapter
 * data asset and hides it when the index is outside the array. UpdateIndexPosition, driven by the
 * carousel with a progress value t, eases the scale toward the selected or unselected size and
 * decides whether the title should show. A coroutine, started lazily and stopped when the item is
 * disabled, fades the title's canvas group toward that decision every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

namespace Norvonor.LPEngine.UI
{
    public class ChapterSelectCarouselItem : CarouselItem
    {
        [SerializeField] private ChapterSelectDataObject _data;
        [SerializeField] private GameObject _root;
        [SerializeField] private RectTransform _containerRect;
        [SerializeField] private Image _chapterImage;
        [SerializeField] private TextMeshProUGUI _chapterTitle;

        [SerializeField] private Vector3 _selectedScale = new Vector3(1, 1, 1);
        [SerializeField] private Vector3 _unselectedScale = new Vector3(0.75f, 0.75f, 1);
        [SerializeField] private Transform _scaleRoot;

        [SerializeField] private CanvasGroup _fadeObj;
        private bool _doTitleFade;
        private float _fadeSpeed = 15;
        private float _fadeOffMod = 2;
        private float _fadeOnDelay = 0.15f;
        private float _fadeOnDelayTimer;
        private Coroutine _titleFadeCoroutine;

        private int _itemIndex;

        public override int ItemIndex => _itemIndex;

        public override RectTransform ContainerRect => _containerRect;

        public override void UpdateInformation(int itemIndex)
        {
            _itemIndex = itemIndex;
            // The index is stored even when out of range, so GetData later returns null for this
            // item.
            if (itemIndex < 0 || itemIndex >= _data.Datas.Length)
            {
                _root.SetActive(false);
                return;
            }
            _root.SetActive(true);
            ChapterSelectData data = _data.Datas[itemIndex];
            _chapterImage.sprite = data.ChapterImage;
            _chapterTitle.text = data.ChapterTitle;
        }

        public ChapterSelectData GetData()
        {
            if (_itemIndex < 0 || _itemIndex >= _data.Datas.Length)
            {
                return null;
            }
            ChapterSelectData data = _data.Datas[_itemIndex];
            return data;
        }

        public override int GetItemCount()
        {
            return _data.Datas.Length;
        }

        private void OnDisable()
        {
            if (_titleFadeCoroutine != null)
            {
                StopCoroutine(_titleFadeCoroutine);
                _titleFadeCoroutine = null;
            }
        }

        public override void UpdateIndexPosition(float t, int currentIndex, int direction)
        {
            if (currentIndex == _itemIndex)
            {
                _doTitleFade = t > 0.9f;
                // Lerping from the current scale rather than from a fixed start gives an eased
                // approach: with t at 0.5, each call closes half the remaining gap to the target.
                _scaleRoot.transform.localScale = Vector3.Lerp(_scaleRoot.localScale, _selectedScale, t);
            }
            else
            {
                _doTitleFade = false;
                _scaleRoot.transform.localScale = Vector3.Lerp(_scaleRoot.localScale, _unselectedScale, t);
            }

            if (!_doTitleFade)
            {
                // Restarts the on-delay, so the title waits the full 0.15 s again after any frame
                // without the fade flag.
                _fadeOnDelayTimer = 0;
            }

            // Starts the fade loop only once; OnDisable nulls the handle so the next call after
            // re-enabling starts a new one, and the active check is there because coroutines
            // cannot start on inactive objects.
            if (_titleFadeCoroutine == null && gameObject.activeInHierarchy)
            {
                _titleFadeCoroutine = StartCoroutine(C_TitleFade());
            }
        }

        private IEnumerator C_TitleFade()
        {
            while (true)
            {
                _fadeOnDelayTimer = _fadeOnDelayTimer + Time.deltaTime;
                bool fadeOnDelay = _fadeOnDelayTimer > _fadeOnDelay;
                float goalAlpha = (_doTitleFade && fadeOnDelay) ? 1 : 0;
                float fadeAmount = Time.deltaTime * _fadeSpeed;
                if (!_doTitleFade)
                {
                    // Fading off runs twice as fast: at 60 fps the lerp factor is 0.25 per frame
                    // while fading on and 0.5 while fading off.
                    fadeAmount *= _fadeOffMod;
                }
                _fadeObj.alpha = Mathf.Lerp(_fadeObj.alpha, goalAlpha, fadeAmount);
                yield return 0;
            }
        }
    }
}
