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
        private static void Do<T>(ColorKey key, Color? color = null) where T : BaseAction
            => (color == null ? Action<T>(null, ("_key", key)) : Action<T>(null, ("_key", key), ("_color", color.Value))).DoAction();

        private static Image Keyed<T>(string name, ColorKey key, Transform parent = null, bool button = false) where T : KeyedColorGraphic
        {
            var image = Ui<Image>(name, parent);
            UnityHost.Build(() =>
            {
                if (button)
                {
                    image.gameObject.AddComponent<Button>();
                }
                Add<T>(image.gameObject, ("_key", key));
            });
            return image;
        }

        [Fact]
        public void GraphicsAndButtonsTakeTheKeyedColoursAndFollowTheirChanges()
        {
            Boot();
            var image = Keyed<KeyedColorGraphic>("Panel", ColorKey.MenuBackground);
            var button = Keyed<KeyedColorButton>("Button", ColorKey.MenuBackground, button: true).GetComponent<Button>();
            SelectableKeyedColorGraphic label = null;
            DoActionViewSelectable item = null;
            var context = Context(root => new BaseView[]
            {
                View("main", root, items => new BaseViewSelectable[]
                {
                    item = Item<DoActionViewSelectable>("Item", items, ("_selectionEffectProvider", Ui<GroupKeyedColorSelectionEffectProvider>("Effect", items,
                        ("_graphics", new[] { label = Keyed<SelectableKeyedColorGraphic>("Label", ColorKey.MenuForeground, items).GetComponent<SelectableKeyedColorGraphic>() }))))
                })
            });
            Assert.Equal(Color.red, image.color);
            Assert.Equal(Color.blue, button.colors.pressedColor);

            Do<SetKeyedColorAction>(ColorKey.MenuBackground, Color.black);
            Assert.Equal(Color.black, image.color);
            Assert.Equal(Color.black, button.colors.normalColor);
            Assert.Equal(Color.yellow, label.GetComponent<Image>().color);
            context.EnterContext();
            Assert.Equal(Color.blue, label.GetComponent<Image>().color);
            context.ExitContext(null);
            Assert.Equal(Color.yellow, label.GetComponent<Image>().color);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ALockedColourHoldsUntilUnlockedAndAnUnknownKeyIsMagenta()
        {
            Boot();
            var image = Keyed<KeyedColorGraphic>("Text", ColorKey.DialogText);

            Do<LockKeyedColorAction>(ColorKey.DialogText, Color.red);
            Do<SetKeyedColorAction>(ColorKey.DialogText, Color.blue);
            Assert.Equal(Color.red, image.color);
            image.gameObject.SetActive(false);
            Do<UnlockKeyedColorAction>(ColorKey.DialogText);
            Do<SetKeyedColorAction>(ColorKey.DialogText, Color.blue);
            Assert.Equal(Color.red, image.color);
            image.gameObject.SetActive(true);
            Assert.Equal(Color.blue, image.color);
            Assert.Equal(Color.magenta, ColorProviderManager.Instance.GetColor((ColorKey)42));
        }
    }
}
