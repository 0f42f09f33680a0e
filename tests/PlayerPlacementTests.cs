/*
 * Tests placing and replacing the player. It covers swapping in a new player-and-camera rig,
 * sending the player to keyed loading spots, objects and targets, and the two-player and
 * many-player motors that move follower actors toward targets on a rig under the player. It
 * imports the PlayerMovementTests helpers statically. RigWithFollowers places actors and their
 * targets one unit behind the player before the chosen motor is added.
 */
using System;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.NorvonorSystem;
using Norvonor.LPEngine.Players;
using UnityEngine;
using Xunit;
using static Norvonor.LPEngine.Tests.PlayerMovementTests;

namespace Norvonor.LPEngine.Tests
{
    public class PlayerPlacementTests : World
    {
        [Fact]
        public void TheNewRigTakesTheOldOnesPoseAndStateAndTheGameFollowsIt()
        {
            Boot();
            PlayerRig.Floor();
            var first = PlayerRig.Build(new Vector3(0f, 1f, 0f));
            // Walks diagonally, then stops for a frame so the pose has settled before it is
            // copied.
            Hold(1f, 1f, 30);
            Hold(0f, 0f, 1);
            var (pose, state) = (first.Player.transform, Get(first.Player, "_state"));
            var (position, rotation) = (pose.position, pose.rotation);

            // Built inactive; the action activates it, and a frame later the first rig is expected
            // to be destroyed.
            var second = PlayerRig.Build(new Vector3(10f, 1f, 10f), activate: false);
            Assert.False(second.gameObject.activeSelf);
            Act<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)second)).DoAction();
            Frames(1);
            // The new rig takes the old pose and the very same state object. The camera manager,
            // the NORVONOR follow target and the interaction UI are all expected to point at the
            // new rig's parts.
            Assert.True(first == null);
            Assert.Same(second, GameManager.PLAYER);
            Near(position, second.Player.transform.position);
            Near(position, second.Camera.transform.position);
            Assert.Equal(0f, Quaternion.Angle(rotation, second.Player.transform.rotation), 1);
            Assert.Same(state, Get(second.Player, "_state"));
            Assert.Same(second.Camera.Camera, GameManager.CAMERA.GetActiveCamera());
            Assert.Same(second.Camera.Camera.transform, ((NorvonorTarget)Get(GameManager.NORVONOR, "_followObj")).transform);
            Assert.Same(second.Player.GetComponent<Interactor>(), Get(GameManager.INTERACTION_UI, "_interactor"));
        }

        [Fact]
        public void ActionsPlaceThePlayerAtKeyedSpotsAndObjectsSnappedToTheGround()
        {
            Boot();
            PlayerRig.Floor();
            Cube(new Vector3(4f, 0.5f, 0f), Vector3.one);
            var player = PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
            // A ground spot turned 90 degrees about y and a floating spot. The ground spot is
            // expected to snap the player down to y 0.07, while the floating spot keeps its
            // height.
            var ground = Spawn("Ground", go => Add<PlayerLoadingSpot>(go, ("_spotKey", "ground")));
            ground.transform.SetPositionAndRotation(new Vector3(5f, 0.5f, 5f), Quaternion.Euler(0f, 90f, 0f));
            Spawn("Air", go => Add<FloatingPlayerLoadingSpot>(go, ("_spotKey", "air"))).transform.position = new Vector3(-5f, 0.5f, 5f);
            // Warnings are captured from here on; the only one expected is for the disabled ground
            // spot.
            var warnings = new Warnings();
            void SendTo(string key) => Act<SendPlayerToLoadingSpotAction>(("_loadingSpotKey", key)).DoAction();

            SendTo("ground");
            Near(new Vector3(5f, 0.07f, 5f), player.position);
            Near(Vector3.right, player.forward);
            SendTo("air");
            Near(new Vector3(-5f, 0.5f, 5f), player.position);
            // With the ground spot inactive, its key is not found, so the player stays where it
            // was.
            ground.SetActive(false);
            SendTo("ground");
            Near(new Vector3(-5f, 0.5f, 5f), player.position);
            Assert.Equal(new[] { "Spot not found with key: ground" }, warnings.Lines);

            var target = new GameObject("Target").transform;
            target.position = new Vector3(4f, 1f, 0f);
            player.position = new Vector3(0f, 1f, 0f);
            // Moving four units toward a target four units away lands on it, on top of the unit
            // cube at x 4, hence y 1.07.
            Act<MovePlayerTowardAction>(("_target", target), ("_distance", 4f)).DoAction();
            Near(new Vector3(4f, 1.07f, 0f), player.position);
            // A new object at the origin: the player is sent there and put on the ground.
            Act<SendPlayerToGameObjectAction>(("_targetObject", new GameObject("Spot"))).DoAction();
            Near(new Vector3(0f, 0.07f, 0f), player.position);
            target.position = new Vector3(4f, 1f, 6f);
            // Pointing turns the player toward the target on the flat plane, ignoring the target's
            // height.
            Act<PointPlayerTowardAction>(("_pointTarget", target)).DoAction();
            Near(new Vector3(4f, 0f, 6f).normalized, player.forward);
        }

        /// <summary>An active rig on a floor with actors beside the player (at the x offsets, a step behind) and their targets.</summary>
        private static PlayerAndCameraSingleton RigWithFollowers(Action<GameObject, Transform, Transform[], TwoPlayerMotorActor[]> motor, params float[] xs)
        {
            PlayerRig.Floor();
            return PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
            {
                // All targets are children of one rig object beside the player, so moving the rig
                // moves them together. Each target and actor sits one unit behind the player at
                // its x offset.
                var rig = Child("Targets", p.transform.parent).transform;
                var targets = Array.ConvertAll(xs, x => Child("Target", rig, new Vector3(x, 0f, -1f)).transform);
                var actors = Array.ConvertAll(xs, x =>
                {
                    var actor = Child("Actor", p.transform.parent, new Vector3(x, 1f, -1f));
                    // Move speed 40 lets the actors reach their targets within the test's frames.
                    return Add<TwoPlayerMotorActor>(actor, ("_controller", actor.AddComponent<CharacterController>()), ("_moveSpeed", 40f), ("_turnSpeed", 5f));
                });
                motor(p, rig, targets, actors);
            });
        }

        /// <summary>
        /// Rounded to one decimal place so the x positions can be compared exactly.
        /// </summary>
        private static float[] Xs(TwoPlayerMotorActor[] actors) => Array.ConvertAll(actors, a => (float)Math.Round(a.Position.x, 1));

        [Fact]
        public void TwoLinkedPlayersWalkAlongAndTheirTargetsCanChange()
        {
            Boot();
            TwoPlayerMotorActor[] pair = null;
            var rig = RigWithFollowers((p, targetRig, targets, actors) => Add<TwoPlayerMotor>(p, ("_baseMotor", p.GetComponent<PlayerMotor>()),
                ("_player", p.GetComponent<Player>()), ("_movementTargetRig", targetRig), ("_leftActor", (pair = actors)[0]), ("_rightActor", actors[1]),
                ("_leftTarget", targets[0]), ("_rightTarget", targets[1])), -1.5f, 1.5f);
            // Sixty forward frames carry every actor to z between 1 and 2, each keeping its own x
            // offset.
            Hold(0f, 1f, 60);
            Assert.All(pair, a => Assert.InRange(a.Position.z, 1f, 2f));
            Assert.Equal(new[] { -1.5f, 1.5f }, Xs(pair));

            // The left actor is disconnected and stays put. The right target moves to x 3, and its
            // actor follows it.
            Act<DisconnectPlayerAction>(("_clearLeftPlayer", true)).DoAction();
            Act<ReplaceTargetsAction>(("_leftTargetLocalPosition", new Vector3(-1.5f, 0f, -1f)), ("_rightTargetLocalPosition", new Vector3(3f, 0f, -1f))).DoAction();
            var stopped = pair[0].Position;
            Frames(60);
            Near(stopped, pair[0].Position);
            Assert.Equal(3f, pair[1].Position.x, 0.1f);
            Assert.InRange(pair[1].Position.z, 4f, 5f);
            // Moving the rig puts the right actor at its target, at x 20 + 3 and one unit behind,
            // without stepping a frame.
            rig.SetPositionAndRotation(new Vector3(20f, 1f, 0f), Quaternion.identity);
            Near(new Vector3(23f, 1f, -1f), pair[1].Position);
        }

        [Fact]
        public void ManyLinkedPlayersTakeTheClosestFreeTargets()
        {
            Boot();
            TwoPlayerMotorActor[] actors = null;
            var rig = RigWithFollowers((p, targetRig, targets, followers) => Add<MultiPlayerMotor>(p, ("_baseMotor", p.GetComponent<PlayerMotor>()),
                ("_player", p.GetComponent<Player>()), ("_movementTargetRig", targetRig), ("_actors", actors = followers), ("_movementTargets", targets)),
                -1.5f, 1.5f, 3f);
            Hold(0f, 1f, 60);
            Assert.All(actors, a => Assert.InRange(a.Position.z, 1f, 2f));
            Assert.Equal(new[] { -1.5f, 1.5f, 3f }, Xs(actors));
            rig.SetPositionAndRotation(new Vector3(20f, 1f, 0f), Quaternion.Euler(0f, 180f, 0f));
            // Turned 180 degrees at x 20, the offsets -1.5, 1.5 and 3 mirror to 21.5, 18.5 and 17.
            // The actors, in order, end at 17, 18.5 and 21.5, the reverse of their own targets'
            // order, as expected when each takes the closest free target.
            Assert.Equal(new[] { 17f, 18.5f, 21.5f }, Xs(actors));
        }
    }
}
