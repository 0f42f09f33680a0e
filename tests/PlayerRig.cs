using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Cameras;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Players;
using UnityEngine;

namespace Norvonor.LPEngine.Tests
{
    /// <summary>
    /// A player rig as a scene holds one (PlayerAndCameraSingleton with Player, PlayerMotor, CharacterController,
    /// RayCastInteractor and a CameraController, plus the parts a test adds to the player before the rig wakes), made the
    /// active player through SetActivePlayerAndCamera; and a floor.
    /// </summary>
    public static class PlayerRig
    {
        public static PlayerAndCameraSingleton Build(Vector3 position, bool activate = true, System.Action<GameObject> parts = null)
        {
            var rigObject = new GameObject("PlayerRig");
            rigObject.SetActive(false);
            var player = Child("Player", rigObject.transform, position);
            var controller = player.AddComponent<CharacterController>();
            var eye = Child("Eye", player.transform, new Vector3(0f, 1f, 0f));
            var interactor = Add<RayCastInteractor>(player, ("_castOrigin", eye.transform), ("_maxCastDistance", 2f));
            var motor = Add<PlayerMotor>(player, ("_walkSpeed", 3f), ("_turnSpeed", 90f), ("_gravity", 9.8f),
                ("_interactor", (Interactor)interactor), ("_controller", controller));
            var art = Add<PlayerArt>(Child("Art", player.transform, position));
            Add<Player>(player, ("_motor", (BasePlayerMotor)motor), ("_art", art));
            var cameraRig = Child("CameraRig", rigObject.transform, position);
            var cameraObject = Child("Camera", cameraRig.transform, position + new Vector3(0f, 2f, -5f));
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.AddComponent<Camera>();
            var cameraController = Add<CameraController>(cameraRig, ("_objectToFollow", player.transform), ("_rigTransform", cameraRig.transform),
                ("_camera", camera), ("_moveInTarget", eye.transform), ("_turnSpeed", 5f), ("_followSpeed", 5f), ("_cameraMoveInSpeed", 5f));
            var rig = Add<PlayerAndCameraSingleton>(rigObject, ("_basePlayer", (BasePlayer)player.GetComponent<Player>()),
                ("_baseCameraController", (BaseCameraController)cameraController));
            parts?.Invoke(player);
            rigObject.SetActive(true);
            if (activate)
            {
                var action = Add<SetActivePlayerAndCamera>(new GameObject("SetActivePlayer"), ("_playerAndCam", (BasePlayerAndCameraSingleton)rig));
                action.DoAction();
            }
            return rig;
        }

        public static GameObject Floor()
        {
            var floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
            floor.name = "Floor";
            floor.transform.localScale = new Vector3(100f, 1f, 100f);
            floor.transform.position = new Vector3(0f, -0.5f, 0f);
            return floor;
        }

        private static GameObject Child(string name, Transform parent, Vector3 position)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.transform.position = position;
            return child;
        }

        private static T Add<T>(GameObject target, params (string field, object value)[] fields) where T : Component
        {
            var component = target.AddComponent<T>();
            foreach (var (field, value) in fields)
            {
                UnityHost.SetField(component, field, value);
            }
            return component;
        }
    }
}
