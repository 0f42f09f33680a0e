/*
 * Colors a Button's whole set of transition states from the active provider. The normal state uses
 * the inherited key, and the highlighted, pressed, selected and disabled states each use their own
 * serialized key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Colors
{
    [RequireComponent(typeof(Button))]
    public class KeyedColorButton : KeyedColorGraphic
    {
        [SerializeField] private ColorKey _highlighted = ColorKey.MenuForeground;
        [SerializeField] private ColorKey _pressed = ColorKey.MenuSelection;
        [SerializeField] private ColorKey _selected = ColorKey.MenuForeground;
        [SerializeField] private ColorKey _disabled = ColorKey.MenuBackground;

        private Button _button;

        public override void SetColor(KeyedColorProvider provider)
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();

                // Without a Button the call returns and the button's colors are left unchanged.
                if (_button == null)
                {
                    return;
                }
            }

            var normalColor = provider.GetColor(ActiveKey);
            var highlightedColor = provider.GetColor(_highlighted);
            var pressedColor = provider.GetColor(_pressed);
            var selectedColor = provider.GetColor(_selected);
            var disabledColor = provider.GetColor(_disabled);

            // ColorBlock is a struct, so the copy is edited and then assigned back; editing
            // _button.colors in place would not reach the button.
            ColorBlock colorBlock = _button.colors;
            colorBlock.normalColor = normalColor;
            colorBlock.highlightedColor = highlightedColor;
            colorBlock.pressedColor = pressedColor;
            colorBlock.selectedColor = selectedColor;
            colorBlock.disabledColor = disabledColor;

            _button.colors = colorBlock;
        }
    }
}
