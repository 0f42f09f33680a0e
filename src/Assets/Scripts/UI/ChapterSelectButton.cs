/*
 * Forwards a UI button click to the chapter handler as a selection of the assigned carousel item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.UI
{
    public class ChapterSelectButton : MonoBehaviour
    {
        [SerializeField] private ChapterSelectCarouselItem _item;
        [SerializeField] private ChapterSelectCarouselItemHandler _handler;
        [SerializeField] private Button _button;

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so re-enabling never registers the listener
            // twice.
            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            if (_item != null && _handler != null)
            {
                // Resolves to the handler's public CarouselItem overload, which casts back to this
                // item type.
                _handler.HandleSelection(_item);
            }
        }
    }
}
