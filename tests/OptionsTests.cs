using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Colors;
using Norvonor.LPEngine.Inputs;
using Norvonor.LPEngine.MVC;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Tutorials;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Key = Norvonor.LPEngine.Options.OptionsManager.OptionKey;

namespace Norvonor.LPEngine.Tests
{
    public class OptionsTests : MenuWorld
    {
        private static void Set(Key key, float value) => Action<FloatOptionSetterAction>(null, ("_key", key)).DoAction(value);

        private static T Getter<T>(Key key, Transform parent) where T : BaseGetOption => Ui<T>(typeof(T).Name, parent, ("_key", key));

        private static float Float(Key key) => OptionsManager.Instance.GetOptionValue_Float(key);

        [Fact]
        public void AnOptionsMenuSetsStoresAndShowsTheValues()
        {
            Boot();
            SliderSelectable music = null;
            RectTransform[] marks = null;
            var context = Context(root => new BaseView[]
            {
                View("options", root, items =>
                {
                    music = Item<SliderSelectable>("Music", items, ("_slider", Ui<Slider>("Slider", items)), ("_slideSpeed", 0.05f),
                        ("_onSelectedUpdated", Action<FloatOptionSetterAction>(items, ("_key", Key.MusicVolume))), ("GetOptionValue", Getter<GetOption_Float>(Key.MusicVolume, items)));
                    marks = new[] { Ui("P0", items), Ui("P1", items), Ui("P2", items) };
                    marks[2].position = Vector3.one;
                    return new BaseViewSelectable[]
                    {
                        music,
                        Item<ToggleSelectable>("Tutorials", items, ("_toggleObj", Ui("On", items).gameObject), ("GetOption", Getter<GetOption_Bool>(Key.Tutorials, items))),
                        Item<PointArraySelectable>("Colors", items, ("_points", marks), ("_indicator", Ui("Mark", items)), ("GetOption", Getter<GetOption_Int>(Key.DialogueColorMapping, items)))
                    };
                })
            });
            UnityHost.SetField(GameManager.GAME.GetComponentInChildren<DialogueColorMappings>(), "_mappings", new DialogueColorMappings.TwoColorMapping[] { new(), new() });
            var items = music.transform.parent;
            context.EnterContext();
            Frames(3);
            Assert.Equal(1f, items.Find("Slider").GetComponent<Slider>().value);
            Assert.True(items.Find("On").gameObject.activeSelf);

            UnityHost.SetAxis("Horizontal_Keyboard", -1);
            Frames(5);
            UnityHost.SetAxis("Horizontal_Keyboard", 0);
            Frames(1);
            Assert.Equal(0.75f, Float(Key.MusicVolume), 3);
            Assert.Equal(0.75f, GameManager.GAME.transform.Find("OverrideMusic").GetComponent<AudioSource>().volume, 3);
            Set(Key.Tutorials, 0);
            Set(Key.DialogueColorMapping, 2);
            Assert.False(items.Find("On").gameObject.activeSelf);
            Assert.Equal(marks[2].position, items.Find("Mark").position);
        }

        [Fact]
        public void OptionsStartAtTheirDefaultsAndSurviveARestart()
        {
            Boot();
            var options = OptionsManager.Instance;
            Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 0f, 0f, 0f, 1f, 1f }, System.Array.ConvertAll((Key[])System.Enum.GetValues(typeof(Key)), Float));
            Set(Key.MusicVolume, 0.25f);
            Set(Key.TurnSensitivity, 2f);
            Set(Key.InvertXAxis, 1f);

            var path = DataPath;
            _ = new OptionsTests();
            UnityHost.SetPersistentDataPath(path);
            Boot();
            Assert.NotSame(options, OptionsManager.Instance);
            Assert.Equal(0.25f, Float(Key.MusicVolume));
            Assert.Equal(2f, OptionsManager.Instance.TurnSensitivity);
            Assert.True(GameManager.INPUT.InvertXAxis);
            Assert.True(OptionsManager.Instance.GetOptionValue_Bool(Key.Tutorials));
        }

        [Fact]
        public void EachOptionReachesWhatItSets()
        {
            Boot();
            Run(1.1f);
            var joystickRoot = Ui("Joystick", null).gameObject;
            VirtualJoystickController joystick = null;
            UnityHost.Build(() => joystick = Ui<VirtualJoystickController>("JoystickController", null, ("_root", joystickRoot), ("_joystickBaseRoot", Ui("Base", null)), ("_joystickTopRoot", Ui("Top", null)),
                ("_canvasCamera", Ui<Camera>("Camera", null))));
            Set(Key.MasterVolume, 0.5f);
            Set(Key.AmbientVolume, 0.4f);
            Set(Key.UiVolume, 0.3f);
            Set(Key.InvertInputButtons, 1f);
            Assert.Equal(0.5f, AudioListener.volume);
            Assert.Equal(0.4f, BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.Ambient).volume);
            Assert.Equal(0.3f, UiSource.volume);
            Assert.True(BaseInputManager.InvertInputButtons);

            Set(Key.Tutorials, 0f);
            Action<ShowTutorialAction>(null, ("_tutorialKey", "movement")).DoAction();
            Frames(2);
            Assert.False(((GameObject)Get(GameManager.TUTORIAL, "_tutorialRoot")).activeSelf);

            UnityHost.SetField(GameManager.GAME.GetComponentInChildren<DialogueColorMappings>(), "_mappings", new[]
            {
                new DialogueColorMappings.TwoColorMapping(), new DialogueColorMappings.TwoColorMapping { TextColor = Color.red, BgColor = Color.blue }
            });
            Action<SetKeyedColorAction>(null, ("_key", (object)ColorKey.DialogText), ("_color", Color.yellow));
            Set(Key.DialogueColorMapping, 1f);
            Assert.Equal(Color.red, ColorProviderManager.Instance.GetColor(ColorKey.DialogText));
            Assert.Equal(Color.blue, ColorProviderManager.Instance.GetColor(ColorKey.DialogBackground));
            Set(Key.DialogueColorMapping, 0f);
            Assert.Equal(Color.yellow, ColorProviderManager.Instance.GetColor(ColorKey.DialogText));

            UnityHost.SetTouch(0, new Vector2(10, 10));
            Frames(2);
            joystick.DoUpdate();
            Assert.True(joystickRoot.activeSelf);
            Set(Key.VirtualJoystick, 0f);
            joystick.DoUpdate();
            Assert.False(joystickRoot.activeSelf);
        }
    }
}
