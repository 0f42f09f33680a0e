/*
 * Checks that each NorvonorObject kind re-aims at the active camera every frame, follows a camera
 * switch, and follows a debug-set target until that target is destroyed. All objects come from the
 * local At helper, after a rig at z -10 provides the first active camera.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.NorvonorSystem;
using UnityEngine;
using Xunit;
using static Norvonor.LPEngine.Tests.PlayerMovementTests;

namespace Norvonor.LPEngine.Tests
{
    public class BillboardTests : World
    {
        [Fact]
        public void NorvonorObjectsTurnToTheActiveCameraEachFrame()
        {
            Boot();
            PlayerRig.Floor();
            PlayerRig.Build(new Vector3(0f, 1f, -10f));
            // Spawns T on a fresh object named after the type, sets its private fields, and moves
            // it to position.
            Transform At<T>(Vector3 position, params (string, object)[] fields) where T : NorvonorObject
            {
                var go = Spawn(typeof(T).Name, o => Add<T>(o, fields));
                go.transform.position = position;
                return go.transform;
            }
            var billboard = At<NorvonorBillboard>(new Vector3(0f, 3f, 0f));
            var lookAt = At<NorvonorLookAt>(new Vector3(15f, 8f, -15f));
            var flipped = At<NorvonorLookAtFlipped>(new Vector3(15f, 8f, -15f));
            var match = At<NorvonorMatchRotation>(new Vector3(3f, 3f, 0f));
            var directional = At<NorvonorDirectional>(new Vector3(0f, 3f, 0f), ("_numberOfDirections", 4));
            // After two frames the billboard points away from the rig at z -10, the flipped
            // look-at points opposite to the look-at, and the four-direction object ends at a yaw
            // of 315°.
            Frames(2);
            Near(Vector3.forward, billboard.forward);
            Near(Vector3.left, lookAt.forward);
            Near(Vector3.right, flipped.forward);
            Assert.Equal(315f, directional.eulerAngles.y, 1);

            var overlook = Spawn("Overlook", go =>
            {
                var camera = new GameObject("Camera").AddComponent<Camera>();
                camera.transform.SetParent(go.transform, false);
                Add<KeyedCamera>(go, ("_key", "overlook"), ("_camera", camera));
            }).transform.GetChild(0);
            // The overlook camera sits at x 15 looking along +x. The billboard at the origin
            // therefore turns to -x, and the match-rotation object copies the camera's +x forward.
            overlook.SetPositionAndRotation(new Vector3(15f, 3f, 0f), Quaternion.Euler(0f, 90f, 0f));
            Add<ChangeActiveCameraAction>(new GameObject("ToOverlook"), ("_cameraKey", "overlook")).DoAction();
            Frames(2);
            Near(Vector3.left, billboard.forward);
            Near(Vector3.right, match.forward);

            var target = new GameObject("Target").transform;
            target.position = new Vector3(0f, 3f, 15f);
            var debug = Spawn("DebugTarget", go => Add<DebugSetNorvonorTarget>(go, ("_newTarget", target)));
            // Raising the trigger field hands the target to the Norvonor objects, and the
            // billboard then points away from the target at z 15. Once the target is destroyed the
            // billboard keeps that facing and no exception is logged.
            UnityHost.SetField(debug.GetComponent<DebugSetNorvonorTarget>(), "_setNewTargetTrigger", true);
            Frames(3);
            Near(Vector3.back, billboard.forward);
            Object.Destroy(target.gameObject);
            Frames(3);
            Near(Vector3.back, billboard.forward);
            Assert.Empty(UnityHost.LoggedExceptions);
        }
    }
}
