using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Players;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class PlayerMovementTests : World
    {
        /// <summary>An action that counts its runs.</summary>
        public class Probe : BaseAction
        {
            public int Done;

            public override void DoAction() => Done++;
        }

        public static Probe NewProbe(string name = "Probe") => new GameObject(name).AddComponent<Probe>();

        /// <summary>A cube as a scene holds it, on a layer, with its setup (e.g. an Interactable).</summary>
        public static GameObject Cube(Vector3 at, Vector3 size, int layer = 0, System.Action<GameObject> setup = null)
        {
            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.SetActive(false);
            cube.transform.position = at;
            cube.transform.localScale = size;
            cube.layer = layer;
            setup?.Invoke(cube);
            cube.SetActive(true);
            return cube;
        }

        public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
            => Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, got {actual}");

        private static void Hold(float x, float y, int frames = 1)
        {
            UnityHost.SetAxis("Horizontal_Keyboard", x);
            UnityHost.SetAxis("Vertical_Keyboard", y);
            Frames(frames);
        }

        [Fact]
        public void ThePlayerWalksAndTurnsAlongTheInputAndInteracts()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
            var probe = NewProbe();
            Cube(new Vector3(0f, 1f, 5f), Vector3.one, setup: c => Add<Interactable>(c, ("_actions", new BaseAction[] { probe })));

            Hold(0f, 1f, 60);
            Near(new Vector3(0f, 1f, 3f), player.position);
            UnityHost.PressButton("Interact_Keyboard");
            Hold(0f, 0f, 2);
            Assert.Equal(1, probe.Done);

            Hold(1f, 0f, 30);
            Assert.Equal(45f, player.eulerAngles.y, 1);
            OptionsManager.Instance.SetOptionValue(OptionsManager.OptionKey.TurnSensitivity, 2f);
            Hold(-1f, 0f, 15);
            Assert.Equal(0f, Vector3.Angle(Vector3.forward, player.forward), 1);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ThePlayerFallsWithGravityUntilGrounded()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(0f, 3f, 0f)).Player;
            Frames(6);
            Assert.Equal(3f - 0.98f, player.transform.position.y, 2);
            Frames(30);
            Assert.Equal(1f, player.transform.position.y, 2);
            Assert.True(player.GetComponent<CharacterController>().isGrounded);
        }

        [Fact]
        public void ADoubleTapSidewaysTurnsSixtyDegreesBackwardTurnsAroundForwardNothing()
        {
            Boot();
            PlayerRig.Floor();
            var rig = PlayerRig.Build(new Vector3(0f, 1f, 0f));
            var motor = rig.Player.GetComponent<PlayerMotor>();
            UnityHost.SetField(motor, "_quickTurnSpeed", 420f);
            var player = rig.Player.transform;
            void DoubleTap(float x, float y)
            {
                Hold(0f, 0f, 20);
                Hold(x, y, 2);
                Hold(0f, 0f, 2);
                Hold(x, y, 1);
            }

            DoubleTap(0f, 1f);
            Hold(0f, 0f, 30);
            Assert.Equal(0f, player.eulerAngles.y, 2);
            DoubleTap(1f, 0f);
            Assert.True(motor.IsInQuickTurn);
            Hold(0f, 0f, 30);
            Assert.False(motor.IsInQuickTurn);
            Assert.Equal(63f + 3 * 1.5f, player.eulerAngles.y, 1);
            var before = player.forward;
            DoubleTap(0f, -1f);
            Hold(0f, 0f, 30);
            Assert.Equal(360f - 182f, Vector3.Angle(before, player.forward), 1);
        }

        [Fact]
        public void SlowdownTriggersAndSurfacesSlowTheWalk()
        {
            Boot();
            var floor = PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
            Cube(new Vector3(0f, 1f, 3f), new Vector3(4f, 2f, 2f), setup: c =>
            {
                c.GetComponent<Collider>().isTrigger = true;
                Add<SlowDownTrigger>(c, ("_slowDownMod", 0.5f));
            });
            Hold(0f, 1f, 60);
            Assert.Equal(1.5f + 0.5f * 1.5f, player.position.z, 0.05f);
            Hold(0f, 1f, 90);
            var z = player.position.z;
            Hold(0f, 1f, 1);
            Assert.Equal(0.05f, player.position.z - z, 3);

            floor.tag = "SlowdownSurface";
            Add<SlowdownSurface>(floor, ("_slowdownModifier", 0.5f));
            var caster = Spawn("SlowdownCaster", go => Add<SlowdownCaster>(go, ("_iSlowdownable", player.GetComponent<PlayerMotor>()),
                ("_slowdownMod", 0.8f), ("_castLength", 2f)), player);
            caster.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            Hold(0f, 1f, 2);
            z = player.position.z;
            Hold(0f, 1f, 1);
            Assert.Equal(0.05f * 0.4f, player.position.z - z, 3);
        }

        [Fact]
        public void ABoundaryAheadHoldsTheWalkBack()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
                UnityHost.SetField(p.GetComponent<PlayerMotor>(), "_boundaryCaster", Add<BoundaryColliderCaster>(p, ("_castOrigin", p.transform), ("_castDistance", 2f))))
                .Player.transform;
            Cube(new Vector3(0f, 1f, 1.75f), Vector3.one, 14);
            Hold(0f, 1f, 1);
            Assert.Equal(0.05f * 1.25f / 2f, player.position.z, 3);
        }

        [Fact]
        public void AutoWalkCarriesThePlayerForwardForItsDuration()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build<AutoWalkPlayerMotor>(new Vector3(0f, 1f, 0f)).Player.transform;
            var action = Add<AutoWalkPlayerForwardAction>(new GameObject("AutoWalk"), ("_autowalkDuration", 0.5f), ("_autowalkSpeed", 1f));
            action.DoAction();
            Hold(0f, -1f, 30);
            Assert.Equal(1.5f, player.position.z, 0.06f);
            Hold(0f, -1f, 30);
            Assert.Equal(0f, player.position.z, 0.06f);
        }
    }
}
