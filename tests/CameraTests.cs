using System;
using System.Collections.Generic;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.NorvonorSystem;
using Norvonor.LPEngine.Players;
using UnityEngine;
using Xunit;
using static Norvonor.LPEngine.Tests.PlayerMovementTests;
using Lock = Norvonor.LPEngine.Actions.SetCameraTurnOffsetAction.LockState;

namespace Norvonor.LPEngine.Tests
{
    public class CameraTests : World
    {
        private static void Act<T>(params (string, object)[] fields) where T : BaseAction => Add<T>(new GameObject(typeof(T).Name), fields).DoAction();

        private static GameObject Child(string name, Transform parent, Vector3 local = default)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.transform.localPosition = local;
            return child;
        }

        /// <summary>A rig of another player and camera controller, built by setup under its root and made the active one.</summary>
        private static PlayerAndCameraSingleton Rig(Func<Transform, (BasePlayer, BaseCameraController)> setup)
        {
            PlayerAndCameraSingleton rig = null;
            Spawn("Rig", go =>
            {
                var (player, camera) = setup(go.transform);
                rig = Add<PlayerAndCameraSingleton>(go, ("_basePlayer", player), ("_baseCameraController", camera));
            });
            Act<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)rig));
            return rig;
        }

        private static Camera KeyedCamera(string key)
        {
            Camera camera = null;
            Spawn(key, go => Add<KeyedCamera>(go, ("_key", key), ("_camera", camera = Child("Camera", go.transform).AddComponent<Camera>())));
            return camera;
        }

        [Fact]
        public void AKeyedCameraOverridesThePlayersAndMainGivesItBack()
        {
            Boot();
            var main = PlayerRig.Build(Vector3.zero).Camera.Camera;
            var changes = new List<Camera>();
            GameManager.CAMERA.OnActivePlayerCameraChanged += args => changes.Add(args.NewActiveCamera);
            var overlook = KeyedCamera("overlook");
            KeyedCamera(CameraManager.MAIN_CAMERA_KEY);
            Assert.False(overlook.gameObject.activeSelf);
            var warnings = new PlayerPlacementTests.Warnings();

            Act<ChangeActiveCameraAction>(("_cameraKey", "overlook"));
            Assert.Equal((true, false), (overlook.gameObject.activeSelf, main.enabled));
            Assert.Same(overlook.transform, ((NorvonorTarget)Get(GameManager.NORVONOR, "_followObj")).transform);
            Act<ChangeActiveCameraAction>(("_cameraKey", "nowhere"));
            Assert.Same(overlook, GameManager.CAMERA.GetActiveCamera());
            Assert.Single(warnings.Lines);
            Act<ChangeActiveCameraAction>(("_cameraKey", CameraManager.MAIN_CAMERA_KEY));
            Act<ChangeActiveCameraAction>(("_cameraKey", CameraManager.MAIN_CAMERA_KEY));
            Assert.Equal((false, true), (overlook.gameObject.activeSelf, main.enabled));
            Assert.Equal(new[] { overlook, main }, changes);
            Assert.Same(main, GameManager.CAMERA.GetActiveCamera());
        }

        [Fact]
        public void TheCameraFollowsThePlayerPullsInBeforeAWallAndMovesToTheOverrideSetUp()
        {
            Boot();
            PlayerRig.Floor();
            var rig = PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
            {
                var cameraRig = p.transform.parent.Find("CameraRig");
                var close = Child("Close", cameraRig, new Vector3(0f, 1f, -2f));
                Add<CameraController>(cameraRig.gameObject, ("_overrideCameraTransitionCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
                    ("_overrideCameraSetUp", Add<CameraControllerSetUp>(close, ("_camTarget", close.transform), ("_moveInTarget", p.transform.Find("Eye")))));
            });
            var camera = rig.Camera.Camera.transform;
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Frames(120);
            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            Frames(120);
            Near(new Vector3(0f, 3f, 1f), camera.position, 0.05f);

            var wall = Cube(new Vector3(0f, 2f, 3.5f), new Vector3(4f, 4f, 0.2f));
            Frames(60);
            Assert.InRange(camera.position.z, 3.6f, 5f);
            wall.SetActive(false);
            Act<SetCameraOverrideSetup>(("_shouldOverride", true));
            Frames(120);
            Near(new Vector3(0f, 2f, 4f), camera.position, 0.05f);
            Act<SetCameraOverrideSetup>(("_shouldOverride", false));
            Frames(120);
            Near(new Vector3(0f, 3f, 1f), camera.position, 0.05f);
        }

        [Fact]
        public void OnASlopeTheWalkAndCameraTiltFollowItUntilATurnOffsetLocksTheCamera()
        {
            Boot();
            var ramp = Cube(new Vector3(0f, -1f, 0f), new Vector3(20f, 1f, 40f));
            ramp.transform.rotation = Quaternion.Euler(-10f, 0f, 0f);
            Transform cameraRig = null;
            var walk = AnimationTests.AnimatedRig<WithDownhillWalkPlayerAnimationController>((p, c) =>
            {
                var slope = Add<WalkingSlopeProvider>(p, ("_checkOrigin", p.transform));
                UnityHost.SetField(c, "_slopeProvider", slope);
                cameraRig = p.transform.parent.Find("CameraRig");
                Add<SlopeBasedCameraTurn>(Child("SlopeTurn", cameraRig), ("_slopeProvider", slope), ("_cameraController", cameraRig.GetComponent<CameraController>()),
                    ("_rotationSpeed", 5f));
            });
            var animator = walk.GetComponent<Animator>();
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Frames(60);
            Assert.Equal(1, animator.GetInteger("walkingSlopeState"));
            Assert.Equal(350f, cameraRig.eulerAngles.x, 0.5f);
            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(120);
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Frames(30);
            Assert.Equal(-1, animator.GetInteger("walkingSlopeState"));

            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            Act<SetCameraTurnOffsetAction>(("_turnOffsetDegrees", 30f), ("_lockState", Lock.LOCK), ("_rotationOffsetSpeed", 5f));
            Frames(120);
            Near(new Vector3(0f, 210f, 0f), cameraRig.eulerAngles, 0.5f);
            Act<SetCameraTurnOffsetAction>(("_turnOffsetDegrees", 0f), ("_lockState", Lock.UNLOCK));
            Frames(180);
            Near(new Vector3(10f, 180f, 0f), cameraRig.eulerAngles, 0.5f);
        }

        [Fact]
        public void AStationaryPlayerCyclesItsTargetsAndItsCameraTurnsWithinItsLimits()
        {
            Boot();
            var probe = NewProbe();
            var targets = new[] { new Vector3(-2f, 0f, 4f), new Vector3(2f, 0f, 4f) };
            Transform yAxis = null, xAxis = null;
            var rig = Rig(root =>
            {
                var body = Child("Player", root);
                var interactor = Add<RayCastInteractor>(body, ("_castOrigin", body.transform), ("_maxCastDistance", 10f));
                var player = Add<StationaryPlayer>(body, ("_interactor", (Interactor)interactor), ("_turnLength", 0.25f),
                    ("_targets", Array.ConvertAll(targets, t => Cube(t, Vector3.one, setup: c => Add<Interactable>(c, ("_actions", new BaseAction[] { probe }))).transform)));
                yAxis = Child("Y", root).transform;
                xAxis = Child("X", yAxis).transform;
                return (player, Add<StationaryTurnCamera>(xAxis.gameObject, ("_camera", Child("Camera", xAxis).AddComponent<Camera>()), ("_xAxis", xAxis),
                    ("_yAxis", yAxis), ("_xRotationSpeed", 90f), ("_yRotationSpeed", 90f), ("_maxYRotation", 30f), ("_maxXRotation", 20f)));
            });
            var player = rig.Player.transform;
            Frames(2);
            Near(new Vector3(-2f, 0f, 4f).normalized, player.forward);
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(25);
            Near(new Vector3(2f, 0f, 4f).normalized, player.forward);
            UnityHost.SetAxis("Horizontal_Keyboard", 0f);
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Frames(60);
            Near(new Vector3(340f, 30f, 0f), new Vector3(xAxis.localEulerAngles.x, yAxis.localEulerAngles.y, 0f), 0.1f);
            UnityHost.PressButton("Interact_Keyboard");
            Frames(1);
            Assert.Equal(1, probe.Done);
        }

        [Fact]
        public void APointsOfInterestCameraCyclesItsTargetsOnMenuNav()
        {
            Boot();
            var probe = NewProbe();
            Transform view = null;
            Rig(root =>
            {
                var body = Child("Player", root);
                var camera = Child("Camera", root).AddComponent<Camera>();
                view = camera.transform;
                var left = Child("Left", null, new Vector3(-4f, 0f, 4f)).transform;
                Spawn("Right", go => Add<PoiCameraTarget>(go, ("_key", "tower"))).transform.position = new Vector3(4f, 0f, 4f);
                var player = Add<EmptyPlayer>(body, ("_interactor", Add<Interactor>(body)));
                return (player, Add<PointsOfInterestCamera>(root.gameObject, ("_targetKey", "tower"), ("_camera", camera), ("_turnLength", 0.25f),
                    ("_targets", new List<Transform> { Child("Ahead", null, new Vector3(0f, 0f, 4f)).transform, left })));
            });
            Frames(1);
            Near(new Vector3(-1f, 0f, 1f).normalized, view.forward);
            UnityHost.SetAxis("Horizontal_Keyboard", -1f);
            Frames(30);
            Near(new Vector3(-1f, 0f, 1f).normalized, view.forward);
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Frames(20);
            Near(Vector3.forward, view.forward);
            Frames(60);
            Near(new Vector3(1f, 0f, 1f).normalized, view.forward);
            GameManager.PLAYER.Player.GetComponent<Interactor>().SetInteractable(Add<Interactable>(new GameObject("Sign"), ("_actions", new BaseAction[] { probe })));
            UnityHost.PressButton("Interact_Keyboard");
            Frames(1);
            Assert.Equal(1, probe.Done);
        }

        [Fact]
        public void TheSkyDepthAndNormalCamerasFollowTheActiveCamera()
        {
            Boot();
            var main = PlayerRig.Build(Vector3.zero).Camera.Camera;
            var sky = Spawn("Sky", go => Add<SkyCamera>(go));
            Spawn("DepthAndNormals", go => Add<DepthAndNormalCameraManager>(go));
            var depthCamera = Spawn("DepthCamera", go => Add<DepthTextureEnable>(go).gameObject.AddComponent<Camera>()).GetComponent<Camera>();
            Frames(1);
            Assert.Equal(DepthTextureMode.Depth, depthCamera.depthTextureMode);
            Act<SetDepthAndNormalsCameraActiveAction>();
            Assert.Equal(new[] { "Depth_Camera", "Normals_Camera" }, Array.ConvertAll(new[] { 0, 1 }, i => main.transform.GetChild(i).name));
            var overlook = KeyedCamera("overlook");
            overlook.transform.rotation = Quaternion.Euler(30f, 60f, 0f);
            Act<ChangeActiveCameraAction>(("_cameraKey", "overlook"));
            Frames(1);
            Assert.Equal(0f, Quaternion.Angle(overlook.transform.rotation, sky.transform.rotation), 2);
            Assert.Equal((0, 2), (main.transform.childCount, overlook.transform.childCount));
            Act<SetDepthAndNormalsCameraActiveAction>(("_toActive", false));
            Assert.False(overlook.transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
