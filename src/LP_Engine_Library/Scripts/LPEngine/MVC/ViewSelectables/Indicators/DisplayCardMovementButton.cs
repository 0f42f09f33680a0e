/*
 * Turns a UI button click into one step of a card carousel by passing the serialized direction to
 * ChangeValue; only the Left and Right values move it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.MVC
{
    public class DisplayCardMovementButton : MonoBehaviour
    {
        [SerializeField] private DisplayCardSelectable _cardSelectable;
        [SerializeField] private Button _button;
        [SerializeField] private int _direction;

        private void OnEnable()
        {
            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnDisable()
        {
            // All click listeners are removed on disable, so re-enabling adds only one.
            _button.onClick.RemoveAllListeners();
        }

        private void OnButtonClick()
        {
            _cardSelectable.ChangeValue(_direction);
        }
    }
}
