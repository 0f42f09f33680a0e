/*
 * Tests the player motor with physics and simulated input, and supplies helpers that the placement
 * tests import statically. Hold sets both keyboard axes and steps frames. Press presses and
 * releases the interact button over two frames. Walker boots a floor with a player one unit up.
 * Each test steps frames and compares position, rotation or per-frame speed with numbers worked
 * out from the input and the components' settings.
 */
using System;
using System.Collections.Generic;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Players;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Norvonor.LPEngine.Tests
{
    public class PlayerMovementTests : World
    {
        /// <summary>An action that counts its runs.</summary>
        public class Probe : BaseAction
        {
            /// <summary>
            /// Incremented on each DoAction, so a test can count how often an interactable ran it.
            /// </summary>
            public int Done;

            public override void DoAction() => Done++;
        }

        /// <summary>Keeps the warnings the game logs, passing every line on.</summary>
        public class Warnings : ILogHandler
        {
            /// <summary>
            /// The handler in place when this one was created; every log line is passed on to it.
            /// </summary>
            private readonly ILogHandler _next = Debug.unityLogger.logHandler;
            public readonly List<string> Lines = new List<string>();

            /// <summary>
            /// Installs itself as the logger's handler as soon as it is constructed.
            /// </summary>
            public Warnings() => Debug.unityLogger.logHandler = this;

            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                if (logType == LogType.Warning)
                {
                    // Only warnings are kept, formatted with their arguments, so a test can
                    // compare the exact message.
                    Lines.Add(string.Format(format, args));
                }
                _next.LogFormat(logType, context, format, args);
            }

            public void LogException(Exception exception, Object context) => _next.LogException(exception, context);
        }

        public static Probe NewProbe() => new GameObject("Probe").AddComponent<Probe>();

        public static T Act<T>(params (string, object)[] fields) where T : BaseAction => Add<T>(new GameObject(typeof(T).Name), fields);

        /// <summary>A cube as a scene holds it, on a layer, with its setup (e.g. an Interactable).</summary>
        public static GameObject Cube(Vector3 at, Vector3 size, int layer = 0, Action<GameObject> setup = null)
        {
            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // Kept inactive while it is placed and set up, so components added in setup get their
            // fields before Awake runs on activation.
            cube.SetActive(false);
            cube.transform.position = at;
            cube.transform.localScale = size;
            cube.layer = layer;
            setup?.Invoke(cube);
            cube.SetActive(true);
            return cube;
        }

        /// <summary>A cube whose Interactable runs the probe.</summary>
        public static GameObject Sign(Vector3 at, Probe probe) => Cube(at, Vector3.one, 0, c => Add<Interactable>(c, ("_actions", new BaseAction[] { probe })));

        public static GameObject Child(string name, Transform parent, Vector3 local = default)
        {
            var child = new GameObject(name);
            // Passing false keeps the local transform, so local is measured from the parent.
            child.transform.SetParent(parent, false);
            child.transform.localPosition = local;
            return child;
        }

        public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
            => Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

        public static void Hold(float x, float y, int frames = 1)
        {
            UnityHost.SetAxis("Horizontal_Keyboard", x);
            UnityHost.SetAxis("Vertical_Keyboard", y);
            // The axes keep these values after the call until they are set again.
            Frames(frames);
        }

        public static void Press(string button = "Interact_Keyboard")
        {
            // Pressed for one frame and released for one, so the press and the release each fall
            // in their own frame.
            UnityHost.PressButton(button);
            Frames(1);
            UnityHost.ReleaseButton(button);
            Frames(1);
        }

        private static Transform Walker()
        {
            Boot();
            PlayerRig.Floor();
            return PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
        }

        [Fact]
        public void ThePlayerWalksAndTurnsAlongTheInputAndInteracts()
        {
            var player = Walker();
            var probe = NewProbe();
            Sign(new Vector3(0f, 1f, 5f), probe);
            // Sixty frames forward from z 0 end near z 3. The sign at z 5 is then close enough for
            // the interact press to run the probe.
            Hold(0f, 1f, 60);
            Near(new Vector3(0f, 1f, 3f), player.position);
            Press();
            Assert.Equal(1, probe.Done);

            // Thirty frames of right input turn the player 45 degrees. After turn sensitivity is
            // doubled, fifteen frames of left input turn the same 45 degrees back to face forward.
            Hold(1f, 0f, 30);
            Assert.Equal(45f, player.eulerAngles.y, 1);
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.TurnSensitivity, 2f);
            Hold(-1f, 0f, 15);
            Assert.Equal(0f, Vector3.Angle(Vector3.forward, player.forward), 1);
        }

        [Fact]
        public void ThePlayerFallsWithGravityUntilGrounded()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(0f, 3f, 0f)).Player;
            // After six frames the player has fallen 0.98 units from y 3. After thirty more it
            // rests grounded at y 1 on the floor.
            Frames(6);
            Assert.Equal(3f - 0.98f, player.transform.position.y, 2);
            Frames(30);
            Assert.Equal(1f, player.transform.position.y, 2);
            Assert.True(player.GetComponent<CharacterController>().isGrounded);
        }

        [Fact]
        public void ADoubleTapSidewaysTurnsSixtyDegreesBackwardTurnsAroundForwardNothing()
        {
            var player = Walker();
            var motor = player.GetComponent<PlayerMotor>();
            // 420 degrees per second; the check below counts it as steps of 7 degrees.
            UnityHost.SetField(motor, "_quickTurnSpeed", 420f);
            void DoubleTap(float x, float y)
            {
                // One double tap: twenty idle frames, two of input, two idle, then one more of the
                // same input.
                Hold(0f, 0f, 20);
                Hold(x, y, 2);
                Hold(0f, 0f, 2);
                Hold(x, y, 1);
            }

            // A forward double tap is expected to cause no turn at all.
            DoubleTap(0f, 1f);
            Hold(0f, 0f, 30);
            Assert.Equal(0f, player.eulerAngles.y, 2);
            // The taps' own turning is 1.5 degrees per frame of sideways input, as the 45 degrees
            // over 30 frames above gives. There are three such frames in a double tap.
            DoubleTap(1f, 0f);
            Assert.True(motor.IsInQuickTurn);
            Hold(0f, 0f, 30);
            Assert.False(motor.IsInQuickTurn);
            Assert.Equal(63f + 3 * 1.5f, player.eulerAngles.y, 1); // 9 steps of 7 degrees, and the taps' own turning
            var before = player.forward;
            // A backward double tap turns the player around. The angle from the earlier facing is
            // expected to be 178 degrees, written as 360 minus 182.
            DoubleTap(0f, -1f);
            Hold(0f, 0f, 30);
            Assert.Equal(360f - 182f, Vector3.Angle(before, player.forward), 1);
        }

        [Fact]
        public void SlowdownTriggersSurfacesAndBoundariesSlowTheWalk()
        {
            Boot();
            var floor = PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
            Cube(new Vector3(0f, 1f, 3f), new Vector3(4f, 2f, 2f), 0, c =>
            {
                c.GetComponent<Collider>().isTrigger = true;
                Add<SlowDownTrigger>(c, ("_slowDownMod", 0.5f));
            });
            // The forward distance covered by one frame of forward input.
            float Step()
            {
                var z = player.position.z;
                Hold(0f, 1f, 1);
                return player.position.z - z;
            }
            Hold(0f, 1f, 60);
            // At full speed a frame covers 0.05 units. Inside the half-speed trigger, sixty frames
            // reach 1.5 units at full speed plus 0.75 at half, z 2.25. Ninety more frames carry
            // the player past the trigger, back to full speed.
            Assert.Equal(1.5f + 0.5f * 1.5f, player.position.z, 0.05f);
            Hold(0f, 1f, 90);
            Assert.Equal(0.05f, Step(), 0.0005f);

            floor.tag = "SlowdownSurface";
            // A surface modifier of 0.5 and a downward caster of 0.8 together give 0.4 of the 0.05
            // step. One Step first gives the caster a frame to take effect.
            Add<SlowdownSurface>(floor, ("_slowdownModifier", 0.5f));
            Spawn("SlowdownCaster", go => Add<SlowdownCaster>(go, ("_iSlowdownable", player.GetComponent<PlayerMotor>()),
                ("_slowdownMod", 0.8f), ("_castLength", 2f)), player).transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            Step();
            Assert.Equal(0.05f * 0.4f, Step(), 0.0005f);

            // A boundary caster two units long, with a cube on layer 14 placed 1.75 units ahead.
            // The step is expected to shrink by a further factor of 1.25 / 2.
            UnityHost.SetField(player.GetComponent<PlayerMotor>(), "_boundaryCaster", Add<BoundaryColliderCaster>(player.gameObject,
                ("_castOrigin", player), ("_castDistance", 2f)));
            Cube(player.position + new Vector3(0f, 0f, 1.75f), Vector3.one, 14);
            Assert.Equal(0.05f * 0.4f * 1.25f / 2f, Step(), 0.0005f);
        }

        [Fact]
        public void AutoWalkCarriesThePlayerForwardForItsDuration()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build<AutoWalkPlayerMotor>(new Vector3(0f, 1f, 0f)).Player.transform;
            // Auto-walk at speed 1 for 0.5 s while backward input is held. The player first
            // reaches z 1.5, then walks back to z 0.
            Act<AutoWalkPlayerForwardAction>(("_autowalkDuration", 0.5f), ("_autowalkSpeed", 1f)).DoAction();
            Hold(0f, -1f, 30);
            Assert.Equal(1.5f, player.position.z, 0.06f);
            Hold(0f, -1f, 30);
            Assert.Equal(0f, player.position.z, 0.06f);
        }
    }
}
