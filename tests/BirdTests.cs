using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Npcs.Birds;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using Xunit;
using static Norvonor.LPEngine.Tests.PlayerMovementTests;

namespace Norvonor.LPEngine.Tests
{
    public class BirdTests : World
    {
        [Fact]
        public void InteractEntersBirdwatchingLookingAtABirdShowsItsInfoAndBackLeaves()
        {
            Boot();
            PlayerRig.Floor();
            Probe entered = NewProbe(), exited = NewProbe();
            Cube(new Vector3(5f, 1f, 5f), Vector3.one * 0.5f, 18, c => Add<BirdwatchingInfo>(c, ("_promptText", "A heron"), ("_infoText", new[] { "Tall.", "Grey." })));
            BirdwatchingController watching = null;
            GameObject view = null;
            TextMeshProUGUI prompt = null, info = null;
            var ambient = AnimationTests.AnimatedRig<BirdwatchingAmbientAnimationController>((p, c) =>
            {
                view = Child("Binoculars", p.transform);
                var turn = Child("Turn", view.transform).transform;
                var tilt = Child("Tilt", turn).transform;
                var ui = new GameObject("PromptUi");
                prompt = ui.AddComponent<TextMeshProUGUI>();
                info = new GameObject("Info").AddComponent<TextMeshProUGUI>();
                watching = Add<BirdwatchingController>(p, ("_controllerRoot", view), ("_raycaster", Add<BirdwatchingRaycaster>(tilt.gameObject, ("_rayCastOrigin", tilt))),
                    ("_animationController", c), ("_birdwatchingAnimator", c.GetComponent<Animator>()), ("_infoRoot", info.gameObject), ("_infoText", info),
                    ("_turnAxis", turn), ("_tiltAxis", tilt), ("_turnSpeed", 90f), ("_tiltSpeed", 90f), ("_tiltRange", new Vector2(-30f, 30f)),
                    ("_promptShowAndHideElement", (ShowAndHideElement)Add<FadeOnRect>(ui, ("_elementRoot", ui), ("_canvasGroup", ui.AddComponent<CanvasGroup>()))),
                    ("_promptText", prompt), ("_onBirdwatchingEntered", (BaseAction)entered), ("_onBirdwatchingExited", (BaseAction)exited));
                Add<BirdwatchingAmbientAnimationController>(c.gameObject, ("_eyeLineTarget", Child("EyeLine", p.transform, Vector3.forward * 5f).transform), ("_birdwatchingController", watching));
            });
            var rig = GameManager.PLAYER;
            Frames(130);
            Press();
            Assert.True(GameManager.PAUSE.IsPaused());
            Frames(30);
            Assert.True(watching.IsBirdwatching && view.activeSelf && entered.Done == 1);
            Assert.False(rig.Camera.gameObject.activeSelf);
            Assert.True(ambient.GetComponent<Animator>().GetBool("isBirdwatching"));

            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(30);
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            Frames(40);
            Assert.Equal(("A heron", true), (prompt.text, prompt.gameObject.activeSelf));
            Press();
            Frames(40);
            Assert.StartsWith("Tall.<alpha=#00>", info.text); // the rest hidden
            Press();
            Frames(40);
            Assert.StartsWith("Grey.<alpha=#00>", info.text);
            Press();
            Frames(3);
            Assert.False(info.gameObject.activeSelf);
            Frames(60);
            Assert.False(prompt.gameObject.activeSelf); // seen once, no prompt again

            Press("Back_Keyboard");
            Assert.False(watching.IsBirdwatching);
            Assert.True(rig.Camera.gameObject.activeSelf);
            Frames(90);
            Assert.Equal((false, 1, false), (view.activeSelf, exited.Done, GameManager.PAUSE.IsPaused()));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ABirdsSpritesFollowItsStateAndItsFlightAgainstTheCamera()
        {
            Boot();
            PlayerRig.Floor();
            PlayerRig.Build(new Vector3(0f, 1f, -10f));
            Sprite Sprite(string name) => UnityHost.MakeSprite(name, 8, 8);
            Sprite idleA = Sprite("idleA"), idleB = Sprite("idleB"), toward = Sprite("toward"), away = Sprite("away");
            var bird = Spawn("Bird", go => Add<SpriteArrayBirdAnimationController>(go, ("_renderer", go.AddComponent<SpriteRenderer>()),
                ("_idlePauseRange", new Vector2(0.2f, 0.2f)), ("_idleSprites", new[] { idleA, idleB }), ("_flightAnimationRange", new Vector2(0.1f, 0.1f)),
                ("_flightAwaySprites", new[] { away }), ("_flightTowardSprites", new[] { toward }))).GetComponent<SpriteArrayBirdAnimationController>();
            bird.transform.position = new Vector3(0f, 3f, 0f);
            var renderer = bird.GetComponent<SpriteRenderer>();
            var state = new BirdState();

            bird.Init(state);
            var first = renderer.sprite;
            Frames(14);
            Assert.Equal(first == idleA ? idleB : idleA, renderer.sprite);
            state.CurrentState = BirdState.State.Flying;
            state.MovementDirection = Vector3.forward;
            bird.OnStateChange(state);
            Frames(20);
            Assert.Equal((away, true), (renderer.sprite, renderer.flipX));
            state.MovementDirection = Vector3.right;
            bird.OnStateChange(state);
            Frames(20);
            Assert.Equal((toward, false), (renderer.sprite, renderer.flipX));
            state.CurrentState = BirdState.State.Idle;
            bird.OnStateChange(state);
            Assert.Contains(renderer.sprite, new[] { idleA, idleB });
        }
    }
}
