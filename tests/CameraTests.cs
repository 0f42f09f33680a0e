/*
 * Tests camera control. Keyed cameras take over from the player's camera, with the sky, depth and
 * normals cameras moving along. The follow camera pulls in before a wall and moves to an override
 * setup. Slope tilt interacts with locked turn offsets. Two other rigs, a stationary player and a
 * points-of-interest camera, are made active through Rig. KeyedCamera spawns a keyed camera, and
 * ChangeCamera runs ChangeActiveCameraAction on a key. Most tests move with Hold and check
 * positions or angles after a fixed number of frames at 60 per second.
 */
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
        /// <summary>A rig of another player and camera controller, built by setup under its root and made the active one.</summary>
        private static void Rig(Func<Transform, (BasePlayer, BaseCameraController)> setup)
        {
            PlayerAndCameraSingleton rig = null;
            Spawn("Rig", go =>
            {
                var (player, camera) = setup(go.transform);
                rig = Add<PlayerAndCameraSingleton>(go, ("_basePlayer", player), ("_baseCameraController", camera));
            });
            Act<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)rig)).DoAction();
        }

        public static Camera KeyedCamera(string key)
        {
            Camera camera = null;
            // The camera is created on a child and assigned inside the field tuple, so the
            // instance returned is the same one registered under key.
            Spawn(key, go => Add<KeyedCamera>(go, ("_key", key), ("_camera", camera = Child("Camera", go.transform).AddComponent<Camera>())));
            return camera;
        }

        private static void ChangeCamera(string key) => Act<ChangeActiveCameraAction>(("_cameraKey", key)).DoAction();

        [Fact]
        public void AKeyedCameraOverridesThePlayersAndMainGivesItBackWithTheSkyAndDepthCamerasFollowing()
        {
            Boot();
            var main = PlayerRig.Build(Vector3.zero).Camera.Camera;
            var changes = new List<Camera>();
            // Records every active-camera change, so the test can check that only real switches
            // raise the event.
            GameManager.CAMERA.OnActivePlayerCameraChanged += args => changes.Add(args.NewActiveCamera);
            var sky = Spawn("Sky", go => Add<SkyCamera>(go)).transform;
            Spawn("DepthAndNormals", go => Add<DepthAndNormalCameraManager>(go));
            var depthCamera = Spawn("DepthCamera", go => Add<DepthTextureEnable>(go).gameObject.AddComponent<Camera>()).GetComponent<Camera>();
            var overlook = KeyedCamera("overlook");
            overlook.transform.rotation = Quaternion.Euler(30f, 60f, 0f);
            KeyedCamera(CameraManager.MAIN_CAMERA_KEY);
            // The overlook camera starts inactive while the main camera is active.
            Assert.False(overlook.gameObject.activeSelf);
            Frames(1);
            Assert.Equal(DepthTextureMode.Depth, depthCamera.depthTextureMode);
            // Turning depth-and-normals on adds two child cameras under the main camera. The
            // normals target texture is kept so the test can later check that it is destroyed on
            // the switch.
            Act<SetDepthAndNormalsCameraActiveAction>().DoAction();
            Assert.Equal(2, main.transform.childCount);
            var normals = main.transform.GetChild(1).GetComponent<Camera>().targetTexture;
            // An unknown key while the main camera is active leaves that camera enabled. Warnings
            // are collected only from this point on.
            ChangeCamera("nowhere");
            Assert.True(main.enabled);
            var warnings = new Warnings();

            // Switching to overlook enables it, disables the main camera and points the Norvonor
            // follow target at it. One frame later the sky camera matches its rotation, the old
            // normals texture is destroyed, and both helper cameras are children of overlook.
            ChangeCamera("overlook");
            Assert.Equal((true, false), (overlook.gameObject.activeSelf, main.enabled));
            Assert.Same(overlook.transform, ((NorvonorTarget)Get(GameManager.NORVONOR, "_followObj")).transform);
            Frames(1);
            Assert.Equal(0f, Quaternion.Angle(overlook.transform.rotation, sky.rotation), 2);
            Assert.True(normals == null);
            Assert.Equal((0, "Depth_Camera", "Normals_Camera"), (main.transform.childCount, overlook.transform.GetChild(0).name, overlook.transform.GetChild(1).name));
            // An unknown key now changes nothing and logs exactly one warning.
            ChangeCamera("nowhere");
            Assert.Same(overlook, GameManager.CAMERA.GetActiveCamera());
            Assert.Single(warnings.Lines);
            // Switching to main twice raises only one change event, so changes holds just overlook
            // and then main.
            ChangeCamera(CameraManager.MAIN_CAMERA_KEY);
            ChangeCamera(CameraManager.MAIN_CAMERA_KEY);
            Assert.Equal((false, true), (overlook.gameObject.activeSelf, main.enabled));
            Assert.Equal(new[] { overlook, main }, changes);
            Assert.Same(main, GameManager.CAMERA.GetActiveCamera());
            // Turning the helpers off deactivates the first child the main camera holds again.
            Act<SetDepthAndNormalsCameraActiveAction>(("_toActive", false)).DoAction();
            Assert.False(main.transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void TheCameraFollowsThePlayerPullsInBeforeAWallAndMovesToTheOverrideSetUp()
        {
            Boot();
            PlayerRig.Floor();
            // The camera rig gets an override setup, Close, at local (0, 1, -2) with the player's
            // Eye as its move-in target, blended in along a linear curve.
            var rig = PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: p =>
            {
                var cameraRig = p.transform.parent.Find("CameraRig");
                var close = Child("Close", cameraRig, new Vector3(0f, 1f, -2f));
                Add<CameraController>(cameraRig.gameObject, ("_overrideCameraTransitionCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)),
                    ("_overrideCameraSetUp", Add<CameraControllerSetUp>(close, ("_camTarget", close.transform), ("_moveInTarget", p.transform.Find("Eye")))));
            });
            var camera = rig.Camera.Camera.transform;
            // Walking forward for 120 frames and then standing for 120 frames leaves the camera
            // near (0, 3, 1).
            Hold(0f, 1f, 120);
            Hold(0f, 0f, 120);
            Near(new Vector3(0f, 3f, 1f), camera.position, 0.05f);

            // The wall is 0.2 thick at z 3.5, so its faces lie at 3.4 and 3.6, and after 60 frames
            // the camera's z must fall between 3.6 and 5.
            var wall = Cube(new Vector3(0f, 2f, 3.5f), new Vector3(4f, 4f, 0.2f));
            Frames(60);
            Assert.InRange(camera.position.z, 3.6f, 5f);
            wall.SetActive(false);
            // With the wall gone, turning the override on moves the camera to (0, 2, 4) within 120
            // frames, and turning it off brings the camera back to (0, 3, 1).
            Act<SetCameraOverrideSetup>(("_shouldOverride", true)).DoAction();
            Frames(120);
            Near(new Vector3(0f, 2f, 4f), camera.position, 0.05f);
            Act<SetCameraOverrideSetup>(("_shouldOverride", false)).DoAction();
            Frames(120);
            Near(new Vector3(0f, 3f, 1f), camera.position, 0.05f);
        }

        [Fact]
        public void OnASlopeTheWalkAndCameraTiltFollowItUntilATurnOffsetLocksTheCamera()
        {
            Boot();
            // The floor is pitched -10° about x.
            Cube(new Vector3(0f, -1f, 0f), new Vector3(20f, 1f, 40f)).transform.rotation = Quaternion.Euler(-10f, 0f, 0f);
            Transform cameraRig = null;
            var animator = AnimationTests.AnimatedRig<WithDownhillWalkPlayerAnimationController>((p, c) =>
            {
                // One WalkingSlopeProvider, checked from the player's transform, feeds both the
                // animation controller and the slope camera turn.
                UnityHost.SetField(c, "_slopeProvider", Add<WalkingSlopeProvider>(p, ("_checkOrigin", p.transform)));
                cameraRig = p.transform.parent.Find("CameraRig");
                Add<SlopeBasedCameraTurn>(Child("SlopeTurn", cameraRig), ("_slopeProvider", Get(c, "_slopeProvider")),
                    ("_cameraController", cameraRig.GetComponent<CameraController>()), ("_rotationSpeed", 5f));
            }).GetComponent<Animator>();
            Hold(0f, 1f, 60);
            // Walking into the slope gives walkingSlopeState 1 and pitches the camera rig to 350°,
            // that is, -10°.
            Assert.Equal(1, animator.GetInteger("walkingSlopeState"));
            Assert.Equal(350f, cameraRig.eulerAngles.x, 0.5f);
            // Holding right for 120 frames brings the yaw to 180°, after which walking gives state
            // -1.
            Hold(1f, 0f, 120);
            Hold(0f, 1f, 30);
            Assert.Equal(-1, animator.GetInteger("walkingSlopeState"));

            Hold(0f, 0f);
            // Locking a 30° offset gives a yaw of 180 + 30 = 210 with a pitch of 0. Unlocking with
            // offset 0 returns the yaw to 180 and lets the slope pitch the rig to 10°, the
            // opposite of the earlier 350°.
            Act<SetCameraTurnOffsetAction>(("_turnOffsetDegrees", 30f), ("_lockState", Lock.LOCK), ("_rotationOffsetSpeed", 5f)).DoAction();
            Frames(120);
            Near(new Vector3(0f, 210f, 0f), cameraRig.eulerAngles, 0.5f);
            Act<SetCameraTurnOffsetAction>(("_turnOffsetDegrees", 0f), ("_lockState", Lock.UNLOCK)).DoAction();
            Frames(180);
            Near(new Vector3(10f, 180f, 0f), cameraRig.eulerAngles, 0.5f);
        }

        [Fact]
        public void AStationaryPlayerCyclesItsTargetsAndItsCameraTurnsWithinItsLimits()
        {
            Boot();
            var probe = NewProbe();
            Transform player = null, yAxis = null, xAxis = null;
            Rig(root =>
            {
                player = Child("Player", root).transform;
                var interactor = Add<RayCastInteractor>(player.gameObject, ("_castOrigin", player), ("_maxCastDistance", 10f));
                yAxis = Child("Y", root).transform;
                xAxis = Child("X", yAxis).transform;
                // The two targets share one probe, and a turn takes 0.25 s, or 15 frames.
                return (Add<StationaryPlayer>(player.gameObject, ("_interactor", (Interactor)interactor), ("_turnLength", 0.25f),
                        ("_targets", new[] { Sign(new Vector3(-2f, 0f, 4f), probe).transform, Sign(new Vector3(2f, 0f, 4f), probe).transform })),
                    Add<StationaryTurnCamera>(xAxis.gameObject, ("_camera", Child("Camera", xAxis).AddComponent<Camera>()), ("_xAxis", xAxis),
                        ("_yAxis", yAxis), ("_xRotationSpeed", 90f), ("_yRotationSpeed", 90f), ("_maxYRotation", 30f), ("_maxXRotation", 20f)));
            });
            Frames(2);
            // The player starts facing the first target, and 25 frames of right input move it to
            // the second.
            Near(new Vector3(-2f, 0f, 4f).normalized, player.forward);
            Hold(1f, 0f, 25);
            Near(new Vector3(2f, 0f, 4f).normalized, player.forward);
            // The axes turn at 90°/s but are clamped. The 25 right frames would give 37.5° of yaw,
            // capped at 30°. The 60 up frames would give 90° of pitch, capped at 20° and read as
            // 340°.
            Hold(0f, 1f, 60);
            Near(new Vector3(340f, 30f, 0f), new Vector3(xAxis.localEulerAngles.x, yAxis.localEulerAngles.y, 0f), 0.1f);
            // The press reaches the faced target through the raycast interactor, and the shared
            // probe counts one.
            Press();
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
                // A PoiCameraTarget keyed tower, matching the camera's _targetKey, stands at (4,
                // 0, 4) beside the three listed targets.
                Spawn("Right", go => Add<PoiCameraTarget>(go, ("_key", "tower"))).transform.position = new Vector3(4f, 0f, 4f);
                return (Add<EmptyPlayer>(body, ("_interactor", Add<Interactor>(body))), Add<PointsOfInterestCamera>(root.gameObject, ("_targetKey", "tower"),
                    ("_camera", camera), ("_turnLength", 0.25f), ("_targets", new List<Transform> { Child("BackRight", null, new Vector3(2f, 0f, -4f)).transform,
                        Child("Ahead", null, new Vector3(0f, 0f, 4f)).transform, Child("Left", null, new Vector3(-4f, 0f, 4f)).transform })));
            });
            // The targets are listed BackRight, Ahead, Left, yet the view starts on Left at (-1,
            // 0, 1) and left input keeps it there. Right input moves the view to Ahead, and 60
            // frames later it faces BackRight at (2, 0, -4).
            Frames(1);
            Near(new Vector3(-1f, 0f, 1f).normalized, view.forward);
            Hold(-1f, 0f, 30);
            Near(new Vector3(-1f, 0f, 1f).normalized, view.forward);
            Hold(1f, 0f, 20);
            Near(Vector3.forward, view.forward);
            Frames(60);
            Near(new Vector3(2f, 0f, -4f).normalized, view.forward);
            // The interactable is set directly rather than found by a cast, and the press uses it
            // once.
            GameManager.PLAYER.Player.GetComponent<Interactor>().SetInteractable(Sign(Vector3.down * 9f, probe).GetComponent<Interactable>());
            Press();
            Assert.Equal(1, probe.Done);
        }
    }
}
