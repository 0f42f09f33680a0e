/*
 * Tests the keyed colour system. Graphics, buttons and selectable graphics take the colour
 * registered for their ColorKey and follow later changes made through actions. Do runs a set, lock
 * or unlock action on one key. Keyed builds an Image, plus a Button when asked, and then adds the
 * keyed component inside UnityHost.Build. The tests cover propagation of a change, selection
 * colours, locking, deferral while a graphic is inactive, and an unknown key.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Colors;
using Norvonor.LPEngine.MVC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class ColorTests : MenuWorld
    {
        /// <summary>
        /// Without a colour only the key is set, which is the form the unlock action is given.
        /// </summary>
        private static void Do<T>(ColorKey key, Color? color = null) where T : BaseAction
            => (color == null ? Action<T>(null, ("_key", key)) : Action<T>(null, ("_key", key), ("_color", color.Value))).DoAction();

        /// <summary>A keyed colour component on an Image (and a Button), as their RequireComponent asks.</summary>
        private static Image Keyed<T>(string name, ColorKey key, bool button = false) where T : KeyedColorGraphic
        {
            var image = Ui<Image>(name);
            UnityHost.Build(() => Add<T>(button ? Add<Button>(image.gameObject).gameObject : image.gameObject, ("_key", key)));
            return image;
        }

        [Fact]
        public void GraphicsAndButtonsTakeTheKeyedColoursAndFollowTheirChanges()
        {
            Boot();
            var panel = Keyed<KeyedColorGraphic>("Panel", ColorKey.MenuBackground);
            var button = Keyed<KeyedColorButton>("Button", ColorKey.MenuBackground, true).GetComponent<Button>();
            Image label = null;
            BaseViewContext context = null;
            Scene(() => context = Context(View("main", Item<DoActionViewSelectable>("Item", ("_selectionEffectProvider", Ui<GroupKeyedColorSelectionEffectProvider>("Effect", null,
                ("_graphics", new[] { (label = Keyed<SelectableKeyedColorGraphic>("Label", ColorKey.MenuForeground)).GetComponent<SelectableKeyedColorGraphic>() })))))));
            // These are the booted defaults: red for MenuBackground and blue for the button's
            // pressed colour.
            Assert.Equal(Color.red, panel.color);
            Assert.Equal(Color.blue, button.colors.pressedColor);

            // Setting MenuBackground to black reaches both the panel and the button's normal
            // colour. The MenuForeground label stays yellow until its item's context is entered,
            // turns blue, and goes back to yellow on exit.
            Do<SetKeyedColorAction>(ColorKey.MenuBackground, Color.black);
            Assert.Equal(Color.black, panel.color);
            Assert.Equal(Color.black, button.colors.normalColor);
            Assert.Equal(Color.yellow, label.color);
            context.EnterContext();
            Assert.Equal(Color.blue, label.color);
            context.ExitContext(null);
            Assert.Equal(Color.yellow, label.color);
        }

        [Fact]
        public void ALockedColourHoldsUntilUnlockedAndAnUnknownKeyIsMagenta()
        {
            Boot();
            var text = Keyed<KeyedColorGraphic>("Text", ColorKey.DialogText);

            // A lock overrides later sets. After unlocking, a set made while the graphic is
            // inactive is applied only once the graphic is active again.
            Do<LockKeyedColorAction>(ColorKey.DialogText, Color.red);
            Do<SetKeyedColorAction>(ColorKey.DialogText, Color.blue);
            Assert.Equal(Color.red, text.color);
            text.gameObject.SetActive(false);
            Do<UnlockKeyedColorAction>(ColorKey.DialogText);
            Do<SetKeyedColorAction>(ColorKey.DialogText, Color.blue);
            Assert.Equal(Color.red, text.color);
            text.gameObject.SetActive(true);
            Assert.Equal(Color.blue, text.color);
            // A ColorKey value the provider has no entry for returns magenta.
            Assert.Equal(Color.magenta, ColorProviderManager.Instance.GetColor((ColorKey)42));
        }
    }
}
