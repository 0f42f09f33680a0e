/*
 * Tests birdwatching and bird sprites. A rig raises binoculars, finds a bird carrying
 * BirdwatchingInfo, shows its prompt and paged info, and leaves through Back or an exit button. A
 * sprite-array bird controller picks its sprites from its state. Binoculars builds the scene and
 * keeps the controller, the view and the texts in fields so that each test can inspect them. Every
 * birdwatching test waits 130 frames after building before its first press, then 30 more for the
 * view to come up.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Npcs.Birds;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Norvonor.LPEngine.Tests.PlayerMovementTests;

namespace Norvonor.LPEngine.Tests
{
    public class BirdTests : World
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so these fields hold only the current test's
        /// rig.
        /// </summary>
        private BirdwatchingController _watching;
        private GameObject _view;
        private TextMeshProUGUI _prompt, _info;
        private Probe _entered, _exited;

        /// <summary>A heron ahead and to the right of the active rig, whose binoculars an interact with nothing in reach raises.</summary>
        private BirdwatchingAmbientAnimationController Binoculars(Button exitButton = null)
        {
            PlayerRig.Floor();
            _entered = NewProbe();
            _exited = NewProbe();
            // The bird sits at (5, 1, 5), 45° to the right of a rig at the origin, and has two
            // info pages.
            Cube(new Vector3(5f, 1f, 5f), Vector3.one * 0.5f, 18, c => Add<BirdwatchingInfo>(c, ("_promptText", "A heron"), ("_infoText", new[] { "Tall.", "Grey." })));
            return AnimationTests.AnimatedRig<BirdwatchingAmbientAnimationController>((p, c) =>
            {
                // Binoculars/Turn/Tilt carry the yaw and the pitch, and the raycaster sits on Tilt
                // so it aims wherever both axes point.
                _view = Child("Binoculars", p.transform);
                var turn = Child("Turn", _view.transform).transform;
                var tilt = Child("Tilt", turn).transform;
                var ui = new GameObject("PromptUi");
                _prompt = ui.AddComponent<TextMeshProUGUI>();
                _info = new GameObject("Info").AddComponent<TextMeshProUGUI>();
                // Turning and tilting run at 90°/s, with the tilt kept within ±30°. A fade-on-rect
                // element shows and hides the prompt, and the probes count entries and exits.
                _watching = Add<BirdwatchingController>(p, ("_controllerRoot", _view), ("_raycaster", Add<BirdwatchingRaycaster>(tilt.gameObject, ("_rayCastOrigin", tilt))),
                    ("_animationController", c), ("_birdwatchingAnimator", c.GetComponent<Animator>()), ("_infoRoot", _info.gameObject), ("_infoText", _info),
                    ("_turnAxis", turn), ("_tiltAxis", tilt), ("_turnSpeed", 90f), ("_tiltSpeed", 90f), ("_tiltRange", new Vector2(-30f, 30f)),
                    ("_promptShowAndHideElement", (ShowAndHideElement)Add<FadeOnRect>(ui, ("_elementRoot", ui), ("_canvasGroup", ui.AddComponent<CanvasGroup>()))),
                    ("_promptText", _prompt), ("_onBirdwatchingEntered", (BaseAction)_entered), ("_onBirdwatchingExited", (BaseAction)_exited),
                    ("_exitBirdwatchingModeButton", exitButton));
                // This is the ambient animation that interact triggers; its eye-line target is a
                // point 5 units ahead of the player.
                Add<BirdwatchingAmbientAnimationController>(c.gameObject, ("_eyeLineTarget", Child("EyeLine", p.transform, Vector3.forward * 5f).transform), ("_birdwatchingController", _watching));
            });
        }

        [Fact]
        public void InteractEntersBirdwatchingLookingAtABirdShowsItsInfoAndBackLeaves()
        {
            Boot();
            var ambient = Binoculars();
            var rig = GameManager.PLAYER;
            Frames(130);
            // Entering pauses the game at once, and the view, the hidden rig camera and the
            // animator flag follow within 30 frames.
            Press();
            Assert.True(GameManager.PAUSE.IsPaused());
            Frames(30);
            Assert.True(_watching.IsBirdwatching && _view.activeSelf && _entered.Done == 1);
            Assert.False(rig.Camera.gameObject.activeSelf);
            Assert.True(ambient.GetComponent<Animator>().GetBool("isBirdwatching"));

            // 30 frames at 90°/s turn the binoculars 45°, onto the bird, and the next 40 frames
            // let the prompt show.
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(30);
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            Frames(40);
            Assert.Equal(("A heron", true), (_prompt.text, _prompt.gameObject.activeSelf));
            // Each press pages the info: the first page, then the second, then closing it.
            Press();
            Frames(40);
            Assert.StartsWith("Tall.<alpha=#00>", _info.text); // the rest hidden
            Press();
            Frames(40);
            Assert.StartsWith("Grey.<alpha=#00>", _info.text);
            Press();
            Frames(3);
            Assert.False(_info.gameObject.activeSelf);
            Frames(60);
            Assert.False(_prompt.gameObject.activeSelf); // seen once, no prompt again

            // Back leaves at once and gives the rig camera back. The view, the exit probe and the
            // unpause settle within 90 frames.
            Press("Back_Keyboard");
            Assert.False(_watching.IsBirdwatching);
            Assert.True(rig.Camera.gameObject.activeSelf);
            Frames(90);
            Assert.Equal((false, 1, false), (_view.activeSelf, _exited.Done, GameManager.PAUSE.IsPaused()));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void BackWhileABirdsInfoIsWritingHidesTheInfo()
        {
            Boot();
            Binoculars();
            Frames(130);
            Press();
            Frames(30);
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(30);
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            Frames(40);
            // The press opens the info. Five frames later, while the info is still being written,
            // Back closes only the info and birdwatching continues.
            Press();
            Frames(5);
            Press("Back_Keyboard");
            Frames(2);
            Assert.True(_watching.IsBirdwatching && !_info.gameObject.activeSelf);
        }

        [Fact]
        public void TheExitButtonShowsWhileBirdwatchingAndLeavesItOnceTheInfoDelayIsOver()
        {
            Boot();
            var button = new GameObject("Exit").AddComponent<Button>();
            Binoculars(button);
            Frames(130);
            Press();
            Frames(30);
            Assert.True(_watching.IsBirdwatching && button.gameObject.activeSelf);
            // A click right after entering is ignored, and 30 frames later the same click leaves
            // birdwatching and hides the button.
            UnityHost.Click(button.gameObject);
            Assert.True(_watching.IsBirdwatching);
            Frames(30);
            UnityHost.Click(button.gameObject);
            Assert.False(_watching.IsBirdwatching || button.gameObject.activeSelf);
        }

        [Fact]
        public void ABirdsSpritesFollowItsStateAndItsFlightAgainstTheCamera()
        {
            Boot();
            PlayerRig.Floor();
            PlayerRig.Build(new Vector3(0f, 1f, -10f));
            Sprite Sprite(string name) => UnityHost.MakeSprite(name, 8, 8);
            Sprite idleA = Sprite("idleA"), idleB = Sprite("idleB"), toward = Sprite("toward"), away = Sprite("away");
            // Both ranges are fixed: an idle pause of 0.2 s, or 12 frames, and flight frames of
            // 0.1 s.
            var bird = Spawn("Bird", go => Add<SpriteArrayBirdAnimationController>(go, ("_renderer", go.AddComponent<SpriteRenderer>()),
                ("_idlePauseRange", new Vector2(0.2f, 0.2f)), ("_idleSprites", new[] { idleA, idleB }), ("_flightAnimationRange", new Vector2(0.1f, 0.1f)),
                ("_flightAwaySprites", new[] { away }), ("_flightTowardSprites", new[] { toward }))).GetComponent<SpriteArrayBirdAnimationController>();
            bird.transform.position = new Vector3(0f, 3f, 0f);
            var renderer = bird.GetComponent<SpriteRenderer>();
            var state = new BirdState();

            bird.Init(state);
            var first = renderer.sprite;
            // 14 frames exceed the 12-frame idle pause, so the sprite has switched to the other
            // idle frame, whichever one came first.
            Frames(14);
            Assert.Equal(first == idleA ? idleB : idleA, renderer.sprite);
            state.CurrentState = BirdState.State.Flying;
            state.MovementDirection = Vector3.forward;
            // Flying along +z, away from the rig at z -10, shows the away sprite flipped. Flying
            // along +x shows the toward sprite unflipped.
            bird.OnStateChange(state);
            Frames(20);
            Assert.Equal((away, true), (renderer.sprite, renderer.flipX));
            state.MovementDirection = Vector3.right;
            bird.OnStateChange(state);
            Frames(20);
            Assert.Equal((toward, false), (renderer.sprite, renderer.flipX));
            state.CurrentState = BirdState.State.Idle;
            // Returning to idle picks an idle sprite within the same call, without stepping a
            // frame.
            bird.OnStateChange(state);
            Assert.Contains(renderer.sprite, new[] { idleA, idleB });
        }
    }
}
