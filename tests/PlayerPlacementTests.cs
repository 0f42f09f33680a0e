using System.Collections.Generic;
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
        /// <summary>Keeps the warnings the game logs, passing every line on.</summary>
        public class Warnings : ILogHandler
        {
            private readonly ILogHandler _next = Debug.unityLogger.logHandler;
            public readonly List<string> Lines = new List<string>();

            public Warnings() => Debug.unityLogger.logHandler = this;

            public void LogFormat(LogType logType, Object context, string format, params object[] args)
            {
                if (logType == LogType.Warning)
                {
                    Lines.Add(string.Format(format, args));
                }
                _next.LogFormat(logType, context, format, args);
            }

            public void LogException(System.Exception exception, Object context) => _next.LogException(exception, context);
        }

        private static T Act<T>(params (string, object)[] fields) where T : BaseAction => Add<T>(new GameObject(typeof(T).Name), fields);

        [Fact]
        public void TheNewRigTakesTheOldOnesPoseAndStateAndTheGameFollowsIt()
        {
            Boot();
            PlayerRig.Floor();
            var first = PlayerRig.Build(new Vector3(0f, 1f, 0f));
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(30);
            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            Frames(1);
            var pose = first.Player.transform;
            var (position, rotation, state) = (pose.position, pose.rotation, Get(first.Player, "_state"));

            var second = PlayerRig.Build(new Vector3(10f, 1f, 10f), activate: false);
            Assert.False(second.gameObject.activeSelf);
            Act<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)second)).DoAction();
            Frames(1);
            Assert.True(first == null);
            Assert.Same(second, GameManager.PLAYER);
            Near(position, second.Player.transform.position);
            Assert.Equal(0f, Quaternion.Angle(rotation, second.Player.transform.rotation), 1);
            Assert.Same(state, Get(second.Player, "_state"));
            Near(position, second.Camera.transform.position);
            Assert.Same(second.Camera.Camera, GameManager.CAMERA.GetActiveCamera());
            Assert.Same(second.Camera.Camera.transform, ((NorvonorTarget)Get(GameManager.NORVONOR, "_followObj")).transform);
            Assert.Same(second.Player.GetComponent<Interactor>(), Get(GameManager.INTERACTION_UI, "_interactor"));
        }

        [Fact]
        public void LoadingSpotsPlaceThePlayerByKey()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
            var turned = Quaternion.Euler(0f, 90f, 0f);
            var ground = Spawn("Ground", go => Add<PlayerLoadingSpot>(go, ("_spotKey", "ground")));
            ground.transform.SetPositionAndRotation(new Vector3(5f, 0.5f, 5f), turned);
            Spawn("Air", go => Add<FloatingPlayerLoadingSpot>(go, ("_spotKey", "air"))).transform.position = new Vector3(-5f, 0.5f, 5f);
            var warnings = new Warnings();

            Act<SendPlayerToLoadingSpotAction>(("_loadingSpotKey", "ground")).DoAction();
            Near(new Vector3(5f, 0.07f, 5f), player.position);
            Assert.Equal(0f, Quaternion.Angle(turned, player.rotation), 1);
            Act<SendPlayerToLoadingSpotAction>(("_loadingSpotKey", "air")).DoAction();
            Near(new Vector3(-5f, 0.5f, 5f), player.position);

            ground.SetActive(false);
            Act<SendPlayerToLoadingSpotAction>(("_loadingSpotKey", "ground")).DoAction();
            Near(new Vector3(-5f, 0.5f, 5f), player.position);
            Assert.Equal(new[] { "Spot not found with key: ground" }, warnings.Lines);
        }

        [Fact]
        public void ActionsSendMoveAndPointThePlayerAtObjects()
        {
            Boot();
            PlayerRig.Floor();
            Cube(new Vector3(4f, 0.5f, 0f), Vector3.one);
            var player = PlayerRig.Build(new Vector3(0f, 1f, 0f)).Player.transform;
            var target = new GameObject("Target").transform;
            target.SetPositionAndRotation(new Vector3(4f, 1f, 0f), Quaternion.Euler(0f, 180f, 0f));

            Act<MovePlayerTowardAction>(("_target", target), ("_distance", 4f)).DoAction();
            Near(new Vector3(4f, 1.07f, 0f), player.position);
            Act<SendPlayerToGameObjectAction>(("_targetObject", Cube(new Vector3(0f, 0.5f, -6f), Vector3.one * 0.1f))).DoAction();
            Near(new Vector3(0f, 0.07f, -6f), player.position);
            Act<PointPlayerTowardAction>(("_pointTarget", target)).DoAction();
            Near(new Vector3(4f, 0f, 6f).normalized, player.forward);
        }

        /// <summary>Actors beside the player (at the given x offsets, a step behind) and their targets, in the rig.</summary>
        private static (Transform rig, Transform[] targets, TwoPlayerMotorActor[] actors) Followers(GameObject player, params float[] xs)
        {
            var rig = new GameObject("Targets").transform;
            rig.SetParent(player.transform.parent, false);
            var targets = new Transform[xs.Length];
            var actors = new TwoPlayerMotorActor[xs.Length];
            for (var i = 0; i < xs.Length; i++)
            {
                targets[i] = new GameObject("Target").transform;
                targets[i].SetParent(rig, false);
                targets[i].localPosition = new Vector3(xs[i], 0f, -1f);
                var actor = new GameObject("Actor");
                actor.transform.SetParent(player.transform.parent, false);
                actor.transform.position = new Vector3(xs[i], 1f, -1f);
                actors[i] = Add<TwoPlayerMotorActor>(actor, ("_controller", actor.AddComponent<CharacterController>()), ("_moveSpeed", 40f), ("_turnSpeed", 5f));
            }
            return (rig, targets, actors);
        }

        [Fact]
        public void TwoLinkedPlayersWalkAlongAndTheirTargetsCanChange()
        {
            Boot();
            PlayerRig.Floor();
            TwoPlayerMotorActor left = null, right = null;
            var rig = PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
            {
                var (targetRig, targets, actors) = Followers(p, -1.5f, 1.5f);
                (left, right) = (actors[0], actors[1]);
                Add<TwoPlayerMotor>(p, ("_baseMotor", p.GetComponent<PlayerMotor>()), ("_player", p.GetComponent<Player>()),
                    ("_movementTargetRig", targetRig), ("_leftActor", left), ("_rightActor", right), ("_leftTarget", targets[0]), ("_rightTarget", targets[1]));
            });
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Frames(60);
            Assert.InRange(left.Position.z, 1f, 2f);
            Assert.InRange(right.Position.z, 1f, 2f);
            Assert.Equal(-1.5f, left.Position.x, 0.1f);

            Act<DisconnectPlayerAction>(("_clearLeftPlayer", true)).DoAction();
            Act<ReplaceTargetsAction>(("_leftTargetLocalPosition", new Vector3(-1.5f, 0f, -1f)), ("_rightTargetLocalPosition", new Vector3(3f, 0f, -1f))).DoAction();
            var stopped = left.Position;
            Frames(60);
            Near(stopped, left.Position);
            Assert.Equal(3f, right.Position.x, 0.1f);
            Assert.InRange(right.Position.z, 4f, 5f);

            rig.SetPositionAndRotation(new Vector3(20f, 1f, 0f), Quaternion.identity);
            Near(new Vector3(23f, 1f, -1f), right.Position);
        }
    
        [Fact]
        public void ManyLinkedPlayersTakeTheClosestFreeTargets()
        {
            Boot();
            PlayerRig.Floor();
            TwoPlayerMotorActor[] actors = null;
            var rig = PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
            {
                var (targetRig, targets, followers) = Followers(p, -1.5f, 1.5f, 3f);
                actors = followers;
                Add<MultiPlayerMotor>(p, ("_baseMotor", p.GetComponent<PlayerMotor>()), ("_player", p.GetComponent<Player>()),
                    ("_movementTargetRig", targetRig), ("_actors", actors), ("_movementTargets", targets));
            });
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Frames(60);
            Assert.All(actors, a => Assert.InRange(a.Position.z, 1f, 2f));
            Assert.Equal(new[] { -1.5f, 1.5f, 3f }, System.Array.ConvertAll(actors, a => (float)System.Math.Round(a.Position.x, 1)));

            rig.SetPositionAndRotation(new Vector3(20f, 1f, 0f), Quaternion.Euler(0f, 180f, 0f));
            Assert.Equal(new[] { 17f, 18.5f, 21.5f }, System.Array.ConvertAll(actors, a => (float)System.Math.Round(a.Position.x, 1)));
        }
    }
}
