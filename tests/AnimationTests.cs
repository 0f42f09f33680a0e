/*
 * Exercises the player animation controllers and the prop animation actions in a booted world that
 * is stepped frame by frame. AnimatedRig is the shared builder, and BirdTests and CameraTests
 * reuse it. It grows a PlayerMotor rig, nests Turn/Model under its Art, and adds the requested
 * controller with its art controller, its animator and, for ambient controllers, its interactor
 * already wired. Each test calls Boot first and, when it needs a rig, PlayerRig.Floor before
 * building one. It then drives input axes or presses and checks animator parameters, transforms
 * and probe counts after fixed frame counts. Each frame is 1/60 s, as the prop test's 62-frame
 * rotation check shows.
 */
using System;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Actions.Animations;
using Norvonor.LPEngine.Animations;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.SceneState;
using UnityEngine;
using Xunit;
using static Norvonor.LPEngine.Tests.PlayerMovementTests;

namespace Norvonor.LPEngine.Tests
{
    public class AnimationTests : World
    {
        /// <summary>The active rig on a floor, its Art holding Turn/Model with an Animator and a T animation controller.</summary>
        public static T AnimatedRig<T>(Action<GameObject, T> setup = null) where T : BasePlayerAnimationController
        {
            // Assigned inside the Build callback, so the value returned is whatever that callback
            // stored.
            T controller = null;
            PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
            {
                var art = p.transform.Find("Art");
                // Turn sits between Art and Model, so tests read the turnaround from
                // controller.transform.parent (Turn) and the mirroring from Model's own
                // localScale.
                var model = Child("Model", Child("Turn", art).transform);
                // The private fields are filled by name with the PlayerArt found on Art and a
                // fresh Animator on Model, so tests read parameters from
                // controller.GetComponent<Animator>().
                controller = Add<T>(model, ("_artController", art.GetComponent<PlayerArt>()), ("_animator", model.AddComponent<Animator>()));
                // Only ambient controllers get the rig's Interactor; the ambient test relies on it
                // to see whether an interactable is in reach.
                if (controller is WithAmbientPlayerAnimationController)
                {
                    UnityHost.SetField(controller, "_interactor", p.GetComponent<Interactor>());
                }
                // The caller's setup runs last, with the controller already wired, so it can add
                // fields or sibling components on the same object.
                setup?.Invoke(p, controller);
            });
            return controller;
        }

        [Fact]
        public void TheAnimatorFollowsTheWalkAndTurnsAroundWalkingBack()
        {
            Boot();
            PlayerRig.Floor();
            var controller = AnimatedRig<PlayerAnimationControllerMirroredTurnaround>();
            var animator = controller.GetComponent<Animator>();
            var turn = controller.transform.parent;
            // Half forward input gives walkAnimationSpeed 0.5 within 3 frames.
            UnityHost.SetAxis("Vertical_Keyboard", 0.5f);
            Frames(3);
            Assert.True(animator.GetBool("isMoving"));
            Assert.Equal(0.5f, animator.GetFloat("walkAnimationSpeed"));
            // Full backward input gives speed 1, the magnitude of -1. After 30 frames Turn faces
            // 180° and Model is mirrored on x.
            UnityHost.SetAxis("Vertical_Keyboard", -1f);
            Frames(30);
            Assert.Equal(1f, animator.GetFloat("walkAnimationSpeed"));
            Assert.Equal(180f, turn.localEulerAngles.y, 1);
            Assert.Equal(new Vector3(-1f, 1f, 1f), controller.transform.localScale);
            // Stopping clears isMoving but keeps the 180° facing.
            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            Frames(2);
            Assert.False(animator.GetBool("isMoving"));
            Assert.Equal(180f, turn.localEulerAngles.y, 1);
            // Right input held for 50 frames brings Turn back to 0° and the scale back to one.
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(50);
            Assert.Equal(0f, turn.localEulerAngles.y, 1);
            Assert.Equal(Vector3.one, controller.transform.localScale);
        }

        [Fact]
        public void CartwheelsFailTheirMinimumThenFollowTheSkillCurveAndFireTheirAttemptEvents()
        {
            Boot();
            PlayerRig.Floor();
            // failed counts every failed attempt, thirdFail is bound to the third attempt's fail,
            // and firstSuccess to the first success.
            Probe failed = NewProbe(), thirdFail = NewProbe(), firstSuccess = NewProbe();
            // The skill curve rises linearly from 0 at 0 to 2 at 1, and both clips last 0.5 s, or
            // 30 frames. The second event leaves Type at its default, and the test expects it to
            // fire only on a success.
            var controller = AnimatedRig<CartwheelAmbientPlayerAnimationController>((p, c) => Add<CartwheelAmbientPlayerAnimationController>(c.gameObject,
                ("_failTriggerName", "fail"), ("_successTriggerName", "success"), ("_failAnimationLength", 0.5f), ("_successAnimationLength", 0.5f),
                ("_onFailedCartwheelAction", (BaseAction)failed), ("_minFailures", 2), ("_skillCurve", AnimationCurve.Linear(0f, 0f, 1f, 2f)),
                ("_cartwheelEvents", new[]
                {
                    new CartwheelAmbientPlayerAnimationController.CartwheelEvent { Type = CartwheelAmbientPlayerAnimationController.CartwheelEvent.CartwheelType.Fail, AttemptIndex = 3, EventAction = thirdFail },
                    new CartwheelAmbientPlayerAnimationController.CartwheelEvent { AttemptIndex = 1, EventAction = firstSuccess }
                })));
            var animator = controller.GetComponent<Animator>();
            Frames(15);
            for (var attempt = 1; attempt <= 3; attempt++)
            {
                // The first press of an attempt starts the cartwheel, and by the time the second
                // press returns the failed action has fired once more, so after attempt n it has
                // run n times. The 30 frames let the 0.5 s fail clip finish so that InAnimation
                // clears before the next try.
                Press();
                Assert.True(controller.InAnimation);
                Press();
                Assert.Equal(attempt, failed.Done);
                Frames(30);
                Assert.False(controller.InAnimation);
            }
            // All three attempts failed, including the third, which is past the two-failure
            // minimum. The third-fail event fired once and the first-success event not at all.
            Assert.Equal((1, 0), (thirdFail.Done, firstSuccess.Done));
            Assert.False(animator.GetBool("success"));
            // The fourth attempt is the first success: it sets the success trigger and adds no
            // failure.
            Press();
            Assert.True(animator.GetBool("success"));
            Assert.Equal(3, failed.Done);
            // The 30 frames match the 0.5 s success clip, and by their end firstSuccess has fired
            // once.
            UnityHost.SetAxis("Vertical_Keyboard", -1f);
            Frames(30);
            Assert.Equal(0f, controller.transform.parent.localEulerAngles.y); // no turnaround while cartwheeling
            Assert.Equal(1, firstSuccess.Done);
        }

        [Fact]
        public void ACartwheelGatedOnASceneStateValuePlaysOnlyOnceAnActionSetsIt()
        {
            Boot();
            PlayerRig.Floor();
            // The only parameter demands that scene-state key cartwheel_ok be true, and nothing
            // sets it before the Allow action runs.
            var controller = AnimatedRig<CartwheelAmbientPlayerAnimationController>((p, c) => Add<CartwheelAmbientPlayerAnimationController>(c.gameObject,
                ("_parameters", new SceneStateObjectParameter[] { Add<BoolSceneStateObjectParameter>(c.gameObject, ("_key", "cartwheel_ok"), ("Value", true)) })));
            var allow = Spawn("Allow", go => Add<BoolSceneStateActionParameter>(go, ("_setKeyTo", "cartwheel_ok"), ("Value", true)).gameObject.AddComponent<SceneStateAction>());
            Frames(15);
            // With the key unset the press starts nothing. Once Allow sets it true, the same press
            // starts the cartwheel immediately.
            Press();
            Assert.False(controller.InAnimation);
            allow.GetComponent<SceneStateAction>().DoAction();
            Press();
            Assert.True(controller.InAnimation);
        }

        [Fact]
        public void AmbientAnimationsWaitForNoInteractableInReach()
        {
            Boot();
            PlayerRig.Floor();
            LayerWeightAmbientPlayerAnimationController layer = null;
            // The layer-weight controller is a separate component, so it gets its own art
            // controller, animator and interactor, taken from the wired trigger controller and the
            // rig.
            var trigger = AnimatedRig<TriggerAmbientPlayerAnimationController>((p, c) =>
            {
                Add<TriggerAmbientPlayerAnimationController>(c.gameObject, ("_triggerName", "wave"));
                layer = Add<LayerWeightAmbientPlayerAnimationController>(c.gameObject, ("_layer", 2), ("_overrideTime", 0.5f),
                    ("_artController", Get(c, "_artController")), ("_animator", c.GetComponent<Animator>()), ("_interactor", p.GetComponent<Interactor>()));
            });
            var animator = trigger.GetComponent<Animator>();
            // An Interactable 1.5 units ahead of the rig, at (0, 1, 1.5), is in reach at the first
            // press, so no wave is triggered.
            var sign = Cube(new Vector3(0f, 1f, 1.5f), Vector3.one, setup: c => Add<Interactable>(c));
            Frames(15);
            Press();
            Assert.False(animator.GetBool("wave"));
            // Disabling the sign does not unblock the wave at once. A press 5 frames later still
            // fails, and only after 15 frames in all does one succeed.
            sign.SetActive(false);
            Frames(5);
            Press();
            Assert.False(animator.GetBool("wave"));
            Frames(10);
            Press();
            Assert.True(animator.GetBool("wave"));
            // The wave raises layer 2 to full weight, and after 30 frames, past the 0.5 s override
            // time, the weight is back to 0.
            Assert.Equal(1f, animator.GetLayerWeight(2));
            Frames(30);
            Assert.Equal(0f, animator.GetLayerWeight(2));
        }

        [Fact]
        public void PropsAnimateFlipRotateAndCallBackAtTheClipEnd()
        {
            Boot();
            // The Animation component plays a 0.5 s clip, and PlayAnimationWithCallbackAction runs
            // done when that clip ends.
            var done = NewProbe();
            var prop = Spawn("Prop", go => go.AddComponent<Animation>().clip = UnityHost.MakeAnimationClip("open", 0.5f));
            var play = Act<PlayAnimationWithCallbackAction>(("_clip", prop.GetComponent<Animation>()), ("_onAnimationComplete", (BaseAction)done));
            var animator = prop.AddComponent<Animator>();
            // Both parameter actions write their value on DoAction; the values are checked
            // straight after, without stepping a frame.
            Add<SetAniParamBoolAction>(prop, ("_animator", animator), ("_parameterName", "open"), ("_value", true)).DoAction();
            Add<SetAniParamFloatAction>(prop, ("_animator", animator), ("_parameterName", "speed"), ("_value", 2f)).DoAction();
            Assert.Equal((true, 2f), (animator.GetBool("open"), animator.GetFloat("speed")));
            var frames = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
            // Three frame objects cycle every 0.2 s from index 2, and the later assertion pins
            // which one is active after 62 frames.
            Spawn("Flipbook", go => Add<GameObjectArrayAnimation>(go, ("_gameObjects", frames), ("_stepPace", 0.2f), ("_startIndex", 2)));
            var spinner = Spawn("Spinner", go => Add<AutoRotateGameObject>(go, ("_rotationSpeed", 90f)));
            var tilt = Quaternion.Euler(30f, 0f, 0f);
            // The two spinners differ only in _localSpace: index 0 spins in local space and index
            // 1 in world space. Both start tilted 30° about x.
            var tilted = Array.ConvertAll(new[] { true, false }, local => Spawn("Tilted", go => Add<AutoRotateGameObject>(go, ("_rotationSpeed", 90f),
                ("_localSpace", local)).transform.rotation = tilt).transform);

            // 0.5 s is 30 frames, so after 29 frames the callback has not run and after 31 it has
            // run once. Replaying for another 31 frames runs it a second time.
            play.DoAction();
            Frames(29);
            Assert.Equal(0, done.Done);
            Frames(2);
            Assert.Equal(1, done.Done);
            play.DoAction();
            Frames(31);
            Assert.Equal(2, done.Done);
            Assert.Equal(new[] { true, false, false }, Array.ConvertAll(frames, f => f.activeSelf));
            // Every rotator has had 29 + 2 + 31 = 62 frames at 1/60 s and 90°/s, so 90 × 62 / 60 ≈
            // 93°.
            Assert.Equal(90f * 62 / 60f, spinner.transform.eulerAngles.y, 1);
            var turn = Quaternion.Euler(0f, 90f * 62 / 60f, 0f);
            // A local-space spin applies the turn after the tilt (tilt * turn) and a world-space
            // spin applies it before (turn * tilt). The summed angular error of both spinners must
            // stay within 0.5°.
            Assert.InRange(Quaternion.Angle(tilt * turn, tilted[0].rotation) + Quaternion.Angle(turn * tilt, tilted[1].rotation), 0f, 0.5f);
        }
    }
}
