/*
 * Tests of the input layer, run against a simulated host. Each test boots the world, drives
 * keyboard axes, buttons, gamepad sticks or touches through UnityHost, and advances one frame per
 * Step. It then asserts what GameManager.INPUT or a specific input manager reports on that frame.
 * The first test follows the hub across keyboard and gamepad use, the static style event and
 * DisableAllInput. The rest cover menu-navigation repeat, keyboard double taps, touch drags, taps
 * and the dead-zone option, and the legacy controller's stick choice and button swap.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Inputs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Styles = Norvonor.LPEngine.Inputs.InputManagerHub.InputStyles;

namespace Norvonor.LPEngine.Tests
{
    public class InputTests : World
    {
        [Fact]
        public void TheHubReadsTheDeviceLastUsedAndDisableAllInputSilencesIt()
        {
            Boot();
            var styles = new List<Styles>();
            // The static event is collected into a list so the test can check how many style
            // switches were announced, not just the final style.
            InputManagerHub.OnInputStyleUpdated += styles.Add;
            var input = GameManager.INPUT;
            UnityHost.SetAxis("Horizontal_Keyboard", -0.5f);
            UnityHost.PressButton("Interact_Keyboard");
            UnityHost.Step();
            Assert.Equal((-0.5f, true), (input.GetHorizontal(), input.GetInteractDown()));
            // A button-down lasts a single frame: the same press held into the next frame reads
            // false.
            UnityHost.Step();
            Assert.False(input.GetInteractDown());
            UnityHost.ReleaseButton("Interact_Keyboard");
            UnityHost.Step();
            // With a delay of 2 set, the next press is swallowed on its frame. Interact and back
            // both read false, and asking for interact twice in one frame gives the same answer. A
            // fresh press two frames later fires again.
            input.SetInteractDelay(2);
            UnityHost.PressButton("Interact_Keyboard");
            UnityHost.PressButton("Back_Keyboard");
            UnityHost.Step();
            Assert.Equal((false, false, false), (input.GetInteractDown(), input.GetBackButtonDown(), input.GetInteractDown()));
            UnityHost.ReleaseButton("Interact_Keyboard");
            UnityHost.Step();
            UnityHost.PressButton("Interact_Keyboard");
            UnityHost.Step();
            Assert.True(input.GetInteractDown());

            // The keyboard axis is zeroed so that only the new gamepad can count as input from
            // here on.
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            var pad = UnityHost.ConnectGamepad();
            // A 0.15 tilt on the new pad is not enough to switch the active style. A 0.5 tilt with
            // the east button pressed is enough.
            UnityHost.SetGamepadStick(pad.leftStick, new Vector2(0f, 0.15f));
            UnityHost.Step();
            Assert.Equal(Styles.Keyboard, InputManagerHub.ActiveInputStyle);
            UnityHost.SetGamepadStick(pad.leftStick, new Vector2(0f, 0.5f));
            UnityHost.PressGamepadButton(pad.buttonEast);
            UnityHost.Step();
            Assert.Equal(Styles.Controller, InputManagerHub.ActiveInputStyle);
            // Exactly one event is expected: the starting Keyboard style raised none, and the
            // switch to Controller raised one.
            Assert.Equal(new[] { Styles.Controller }, styles);
            // The 0.5 tilt passes through unchanged, the raw value rounds up to 1, and the pad's
            // east button counts as back.
            Assert.Equal((0.5f, 1f, true), (input.GetVertical(), input.GetVerticalRaw(), input.GetBackButtonDown()));

            // DisableAllInput is reached through a cast, since the test calls it on the concrete
            // hub type.
            var hub = (InputManagerHub)input;
            // With input disabled, vertical reads 0 although the stick still sits at 0.5, and
            // any-input and start both read false. The keyboard press does not change the style
            // either.
            hub.DisableAllInput(false);
            UnityHost.PressButton("Start_Keyboard");
            UnityHost.Step();
            Assert.Equal((0f, false, false), (input.GetVertical(), input.CheckForAnyInput(), input.GetStartButtonDown()));
            Assert.Equal(Styles.Controller, InputManagerHub.ActiveInputStyle);
            // Re-enabling gives the held stick value back at once, without another Step.
            hub.DisableAllInput(true);
            Assert.Equal(0.5f, input.GetVertical());
            // Releasing the stick and moving a keyboard axis switches the style back to Keyboard.
            UnityHost.SetGamepadStick(pad.leftStick, Vector2.zero);
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            UnityHost.Step();
            Assert.Equal(Styles.Keyboard, InputManagerHub.ActiveInputStyle);
        }

        [Fact]
        public void MenuNavFiresOnANewDirectionAndRepeatsWhileHeld()
        {
            Boot();
            // A 0.05 axis value gives no navigation, and the out direction is -1 in that case.
            UnityHost.SetAxis("Vertical_Keyboard", 0.05f);
            UnityHost.Step();
            Assert.False(GameManager.INPUT.GetMenuNav(out var dir));
            Assert.Equal(-1, dir);

            // Holding right, navigation fires on the first frame and then every 14 frames: frames
            // 0, 14 and 28 out of 30.
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            var fired = new List<int>();
            for (var frame = 0; frame < 30; frame++)
            {
                UnityHost.Step();
                if (GameManager.INPUT.GetMenuNav(out dir))
                {
                    fired.Add(frame);
                    Assert.Equal((int)BaseInputManager.NavDirections.Right, dir);
                    // A second query in the same frame also returns true, so reading the result
                    // does not consume it.
                    Assert.True(GameManager.INPUT.GetMenuNav(out _));
                }
            }
            Assert.Equal(new[] { 0, 14, 28 }, fired);

            // Pressing down while right is still held fires on the very next frame and reports
            // Down, without waiting for the repeat interval.
            UnityHost.SetAxis("Vertical_Keyboard", -1f);
            UnityHost.Step();
            Assert.True(GameManager.INPUT.GetMenuNav(out dir));
            Assert.Equal((int)BaseInputManager.NavDirections.Down, dir);
        }

        [Fact]
        public void KeyboardDoubleTapNeedsTheSameDirectionWithinTheWindowAfterTheCooldown()
        {
            Boot();
            var taps = new List<int>();
            // Sets both keyboard axes, steps the given number of frames and records every
            // double-tap direction reported on those frames.
            void Hold(float x, float y, int frames)
            {
                UnityHost.SetAxis("Horizontal_Keyboard", x);
                UnityHost.SetAxis("Vertical_Keyboard", y);
                for (var i = 0; i < frames; i++)
                {
                    UnityHost.Step();
                    if (GameManager.INPUT.GetDirectionalDoubleTap(out var direction))
                    {
                        taps.Add(direction);
                    }
                }
            }

            Hold(1f, 0f, 3); Hold(0f, 0f, 3); Hold(1f, 0f, 3);
            Assert.Empty(taps); // still in the cooldown
            // Twenty idle frames separate each case from the one before it.
            Hold(0f, 0f, 20);
            // Each tap is held 3 frames. A 20-frame gap between taps is too long, while a 3-frame
            // gap is short enough.
            Hold(1f, 0f, 3); Hold(0f, 0f, 20); Hold(1f, 0f, 3);
            Assert.Empty(taps); // too slow
            Hold(0f, 0f, 20);
            Hold(1f, 0f, 3); Hold(0f, 0f, 3); Hold(-1f, 0f, 3);
            Assert.Empty(taps); // another direction
            Hold(0f, 0f, 20);
            // Down, release, down with 3-frame gaps yields exactly one tap, reported as Down.
            Hold(0f, -1f, 3); Hold(0f, 0f, 3); Hold(0f, -1f, 3);
            Assert.Equal(new[] { (int)BaseInputManager.NavDirections.Down }, taps);
        }

        [Fact]
        public void TouchDragsMoveTapsInteractAndTheOptionsSetTheDeadZone()
        {
            Boot();
            // The touch manager is taken from the booted scene, not created by the test.
            var touch = Object.FindObjectOfType<MobileInputManager>();
            UnityHost.SetTouch(0, new Vector2(100f, 100f));
            UnityHost.Step();
            // A drag of Screen.height / 20 pixels reads 0.5 horizontal; on a 1080-pixel-high
            // screen that is 54 px. The raw value stays 0, and at this point the drag does not
            // navigate.
            UnityHost.SetTouch(0, new Vector2(100f + Screen.height / 20f, 100f));
            UnityHost.Step();
            Assert.Equal(0.5f, touch.GetHorizontal(), 3);
            Assert.Equal(0f, touch.GetHorizontalRaw());
            Assert.False(touch.GetMenuNav(out _));

            // The options controller gets its two sliders and two text displays by field name, and
            // the test keeps the dead-zone slider to drive it.
            var slider = new GameObject("DeadZone").AddComponent<Slider>();
            Spawn("TouchOptions", go => Add<MobileInputOptionsController>(go,
                ("_touchSensitivitySlider", new GameObject("Sensitivity").AddComponent<Slider>()),
                ("_touchSensitivityDisplay", new GameObject("SensitivityText").AddComponent<TextMeshProUGUI>()),
                ("_menuNavDeadzoneSlider", slider), ("_menuNavDeadzoneDisplay", go.AddComponent<TextMeshProUGUI>())));
            // Setting the slider writes through to MenuNavDeadzone with no frame step. The held
            // 0.5 drag now clears the 0.4 dead zone and navigates with direction 1, but only once
            // for that drag.
            slider.value = 0.4f;
            Assert.Equal(0.4f, touch.MenuNavDeadzone);
            Assert.True(touch.GetMenuNav(out var dir));
            Assert.Equal(1, dir);
            Assert.False(touch.GetMenuNav(out _));

            // Lifting after a drag that navigated gives no interact. A touch lifted without moving
            // does give one.
            UnityHost.ReleaseTouch(0);
            UnityHost.Step();
            Assert.False(touch.GetInteractDown()); // a drag that navigated is no tap
            UnityHost.SetTouch(0, new Vector2(300f, 300f));
            UnityHost.Step();
            UnityHost.ReleaseTouch(0);
            UnityHost.Step();
            Assert.True(touch.GetInteractDown());
        }
    
        [Fact]
        public void TheLegacyControllerTakesTheStrongerStickAndSwapsItsButtonsWhenInverted()
        {
            Boot();
            // The controller manager is spawned on its own object and queried directly, apart from
            // the hub.
            var pad = Spawn("Pad", go => Add<ControllerInputManager>(go)).GetComponent<ControllerInputManager>();
            // Two horizontal sticks, at 0.3 and -0.6: the one with the larger magnitude, -0.6, is
            // reported, and its raw value is -1. The 0.15 vertical rounds to a raw 0.
            UnityHost.SetAxis("Horizontal_Controller", 0.3f);
            UnityHost.SetAxis("Horizontal2_Controller", -0.6f);
            UnityHost.SetAxis("Vertical_Controller", 0.15f);
            UnityHost.PressButton("Back_Controller");
            UnityHost.PressButton("Interact_Controller_Swap");
            UnityHost.Step();
            Assert.Equal((-0.6f, -1f, 0f), (pad.GetHorizontal(), pad.GetHorizontalRaw(), pad.GetVerticalRaw()));
            Assert.False(pad.GetInteractDown());
            Assert.True(pad.GetDirectionalDoubleTap(out var direction)); // back held with a direction
            Assert.Equal((int)BaseInputManager.NavDirections.Left, direction);
            // Unlike menu navigation, a second call in the same frame returns false.
            Assert.False(pad.GetDirectionalDoubleTap(out _));
            // Turning on the invert option takes effect without a Step. Interact now reads the
            // swap button, and horizontal now reports the 0.3 stick.
            Options.OptionsManager.Instance.SetOptionValue(Options.OptionsManager.OptionKey.InvertInputButtons, 1f);
            Assert.Equal((0.3f, true), (pad.GetHorizontal(), pad.GetInteractDown()));
        }
    }
}
