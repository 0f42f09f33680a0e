/*
 * Tests the options system from both ends. Setter actions write values into OptionsManager, getter
 * components read them back into menu widgets, and the values are expected to reach audio, input,
 * tutorials, dialog colors and the virtual joystick. They must also survive Restart. The first
 * test builds a whole options menu inside Scene and drives it with navigation and input; the
 * others set keys directly.
 */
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
        /// <summary>
        /// A float setter with no host object, with only its key field set. Set runs it with a
        /// value, as a menu widget would.
        /// </summary>
        private static FloatOptionSetterAction Setter(Key key) => Action<FloatOptionSetterAction>(null, ("_key", key));

        private static void Set(Key key, float value) => Setter(key).DoAction(value);

        /// <summary>
        /// Getter components are built as UI objects named after their type. The type chooses which
        /// kind of value the widget reads.
        /// </summary>
        private static T Getter<T>(Key key) where T : BaseGetOption => Ui<T>(typeof(T).Name, null, ("_key", key));

        private static float Float(Key key) => OptionsManager.Instance.GetOptionValue_Float(key);

        /// <summary>
        /// Replaces the mapping list on the game's DialogueColorMappings. The DialogueColorMapping
        /// option picks an entry of this list by index.
        /// </summary>
        private static void Mappings(params DialogueColorMappings.TwoColorMapping[] mappings)
            => UnityHost.SetField(GameManager.GAME.GetComponentInChildren<DialogueColorMappings>(), "_mappings", mappings);

        [Fact]
        public void AnOptionsMenuSetsStoresAndShowsTheValues()
        {
            Boot();
            // Three mappings, of which only the second has a red text color, so choosing index 1
            // shows up in the dialog text color.
            Mappings(new(), new() { TextColor = Color.red }, new());
            Slider slider = null;
            GameObject on = null;
            RectTransform mark = null;
            var points = new RectTransform[3];
            BaseViewContext context = null;
            Scene(() =>
            {
                // Three points one unit apart along x. The color selector's mark moves to the
                // point at the chosen index.
                for (var i = 0; i < 3; i++)
                {
                    (points[i] = Ui("Point")).position = Vector3.right * i;
                }
                // The slider moves at speed 3, reads the stored music volume through the float
                // getter and writes each change through the float setter.
                var music = Item<SliderSelectable>("Music", ("_slider", slider = Ui<Slider>("Slider")), ("_slideSpeed", 3f), ("_onSelectedUpdated", Setter(Key.MusicVolume)),
                    ("GetOptionValue", Getter<GetOption_Float>(Key.MusicVolume)));
                var colors = Item<PointArraySelectable>("Colors", ("_points", points), ("_indicator", mark = Ui("Mark")), ("GetOption", Getter<GetOption_Int>(Key.DialogueColorMapping)),
                    ("_onSelectionUpdated", Action<IntOptionSetterAction>(null, ("_key", Key.DialogueColorMapping))));
                var tutorials = Item<ToggleSelectable>("Tutorials", ("_toggleObj", on = Ui("On").gameObject), ("GetOption", Getter<GetOption_Bool>(Key.Tutorials)),
                    ("_onValueSet", Action<BoolOptionSetterAction>(null, ("_key", Key.Tutorials))));
                context = Context(View("options", colors, music, tutorials));
                // Vertical links: down from colors is music, and down from music is tutorials.
                Link(colors, down: music);
                Link(music, down: tutorials);
            });
            context.EnterContext();
            // After these frames the widgets should show the stored defaults: volume 1, tutorials
            // on and mapping 0.
            Frames(9);
            Assert.Equal(1f, slider.value);
            Assert.True(on.activeSelf);
            Assert.Equal(points[0].position, mark.position);
            Nav(1);
            Assert.Equal(points[1].position, mark.position);
            Assert.Equal(Color.red, ColorProviderManager.Instance.GetColor(ColorKey.DialogText));

            Nav(2);
            // Five frames of left input at slide speed 3 lower the slider from 1 to 0.75. Both the
            // stored volume and the volume of the OverrideMusic source are expected to follow.
            Axes(-1, 0);
            Frames(5);
            Axes(0, 0);
            Frames(1);
            Assert.Equal(0.75f, Float(Key.MusicVolume), 3);
            Assert.Equal(0.75f, GameManager.GAME.transform.Find("OverrideMusic").GetComponent<AudioSource>().volume, 3);
            Nav(2);
            // Setting the value from outside updates the shown toggle as well. Each INTERACT tap
            // then flips both the toggle and the stored value.
            Set(Key.Tutorials, 0);
            Assert.False(on.activeSelf);
            Tap(INTERACT);
            Assert.True(on.activeSelf && OptionsManager.Instance.GetOptionValue_Bool(Key.Tutorials));
            Tap(INTERACT);
            Assert.False(on.activeSelf || OptionsManager.Instance.GetOptionValue_Bool(Key.Tutorials));
            Set(Key.DialogueColorMapping, 2);
            Assert.Equal(points[2].position, mark.position);
            // After a restart a fresh getter reads the last stored value, which is false.
            Restart();
            Assert.False(Getter<GetOption_Bool>(Key.Tutorials).GetOptionValue());
        }

        [Fact]
        public void OptionsStartAtTheirDefaultsAndSurviveARestart()
        {
            Boot();
            var options = OptionsManager.Instance;
            // Reads every OptionKey in its declared order and expects these defaults.
            Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 0f, 0f, 0f, 1f, 1f }, System.Array.ConvertAll((Key[])System.Enum.GetValues(typeof(Key)), Float));
            Set(Key.MusicVolume, 0.25f);
            Set(Key.TurnSensitivity, 2f);
            Set(Key.InvertXAxis, 1f);

            // Restart creates a new OptionsManager instance, yet the values set before it come
            // back, including the input manager's InvertXAxis.
            Restart();
            Assert.NotSame(options, OptionsManager.Instance);
            Assert.Equal(0.25f, Float(Key.MusicVolume));
            Assert.Equal(2f, OptionsManager.Instance.TurnSensitivity);
            Assert.True(GameManager.INPUT.InvertXAxis);
            // Switching to a gamepad and then back to the keyboard changes the active input style
            // each time, but the inverted x axis stays on.
            UnityHost.PressGamepadButton(UnityHost.ConnectGamepad().buttonEast);
            Frames(1);
            Assert.Equal((InputManagerHub.InputStyles.Controller, true), (InputManagerHub.ActiveInputStyle, GameManager.INPUT.InvertXAxis));
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(1);
            Assert.Equal((InputManagerHub.InputStyles.Keyboard, true), (InputManagerHub.ActiveInputStyle, GameManager.INPUT.InvertXAxis));
            Assert.True(OptionsManager.Instance.GetOptionValue_Bool(Key.Tutorials));
        }

        [Fact]
        public void EachOptionReachesWhatItSets()
        {
            Boot();
            Run(1.1f);
            GameObject joystickRoot = null;
            RectTransform joystickBase = null;
            Camera canvasCamera = null;
            // A virtual joystick whose root, base and canvas camera are kept, so the test can see
            // it appear at a touch and hide when its option is off.
            Scene(() => Ui<VirtualJoystickController>("Joystick", null, ("_root", joystickRoot = Ui("Root").gameObject), ("_joystickBaseRoot", joystickBase = Ui("Base")),
                ("_joystickTopRoot", Ui("Top")), ("_canvasCamera", canvasCamera = Ui<Camera>("Camera"))));
            Set(Key.MasterVolume, 0.5f);
            Set(Key.AmbientVolume, 0.4f);
            Set(Key.UiVolume, 0.3f);
            Set(Key.InvertInputButtons, 1f);
            // Master volume is expected on the audio listener, ambient volume on the ambient
            // one-shot source, and UI volume on the UI source.
            Assert.Equal(0.5f, AudioListener.volume);
            Assert.Equal(0.4f, BaseSoundManager.Instance.GetOneShotAudioSource(BaseSoundManager.OneShotAudioType.Ambient).volume);
            Assert.Equal(0.3f, UiSource.volume);
            Assert.True(BaseInputManager.InvertInputButtons);

            Set(Key.Tutorials, 0f);
            // With tutorials off, showing a tutorial leaves the tutorial root hidden.
            Action<ShowTutorialAction>(null, ("_tutorialKey", "movement")).DoAction();
            Assert.False(((GameObject)Get(GameManager.TUTORIAL, "_tutorialRoot")).activeSelf);

            Mappings(new(), new() { TextColor = Color.red, BgColor = Color.blue });
            // A keyed color action for yellow dialog text. Mapping 1 is expected to give its own
            // red text and blue background. Mapping 0, whose colors are left at their defaults,
            // gives back this yellow.
            Action<SetKeyedColorAction>(null, ("_key", ColorKey.DialogText), ("_color", Color.yellow));
            Set(Key.DialogueColorMapping, 1f);
            Assert.Equal(Color.red, ColorProviderManager.Instance.GetColor(ColorKey.DialogText));
            Assert.Equal(Color.blue, ColorProviderManager.Instance.GetColor(ColorKey.DialogBackground));
            Set(Key.DialogueColorMapping, 0f);
            Assert.Equal(Color.yellow, ColorProviderManager.Instance.GetColor(ColorKey.DialogText));

            // A touch at screen point (10, 10) shows the joystick and places its base at that
            // point as seen through the canvas camera. Turning the option off hides the joystick a
            // frame later.
            UnityHost.SetTouch(0, new Vector2(10, 10));
            Frames(2);
            Assert.True(joystickRoot.activeSelf);
            Assert.Equal(canvasCamera.ScreenToWorldPoint(new Vector3(10, 10, 0)), joystickBase.position);
            Set(Key.VirtualJoystick, 0f);
            Frames(1);
            Assert.False(joystickRoot.activeSelf);
        }
    }
}
