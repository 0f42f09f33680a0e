/*
 * Checks that footsteps follow the surface under a walking player. Walker boots and builds the
 * ground through a callback. It then moves every collider to the ground layer, adds gravel, grass
 * and sand collections of three short clips each, builds a player rig with a FootstepsPlayer, and
 * holds forward input. Listen steps frame by frame and records the name of each newly started
 * one-shot. The tests cover pace without immediate repeats, stopping and disabling, choosing a
 * surface by collider key, by mesh colour or by fallback, and a slowdown surface.
 */
using System.Collections.Generic;
using System.Linq;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Sounds.Footsteps;
using UnityEngine;
using Xunit;
using Key = Norvonor.LPEngine.Sounds.Footsteps.FootstepsCollection.CollectionKey;

namespace Norvonor.LPEngine.Tests
{
    public class FootstepsTests : World
    {
        /// <summary>
        /// Layer 8 is both the layer given to every ground collider and the FootstepsPlayer's
        /// ground tag layer.
        /// </summary>
        private const int GROUND = 8;
        private FootstepsPlayer _steps;

        /// <summary>Boots, holds a provider with gravel (first, so the fallback), grass and sand, and a walking rig with footsteps.</summary>
        private void Walker(System.Action ground, System.Action<GameObject> parts = null)
        {
            Boot();
            ground();
            // This runs after ground() and before the rig is built, so only the ground colliders
            // are moved to the layer.
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                collider.gameObject.layer = GROUND;
            }
            // Clips are named "<key> <index>", and the tests split that name to recover the
            // surface.
            Spawn("Footsteps", go => Add<FootstepsCollectionProvider>(go, ("_footstepsCollections", new[] { Key.Gravel, Key.Grass, Key.Sand }
                .Select(key => Add<FootstepsCollection>(new GameObject(key.ToString()), ("_key", key),
                    ("_clips", Enumerable.Range(0, 3).Select(i => UnityHost.MakeAudioClip(key + " " + i, 0.1f)).ToArray()))).ToArray())));
            PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: player =>
            {
                _steps = Add<FootstepsPlayer>(player, ("_controller", player.GetComponent<CharacterController>()), ("_stepPace", 0.3f), ("_groundTagLayer", GROUND));
                parts?.Invoke(player);
            });
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
        }

        private List<string> Listen(float seconds)
        {
            var heard = new List<string>();
            var playing = 0;
            for (var time = 0f; time < seconds; time += UnityHost.FRAME_TIME)
            {
                UnityHost.Step();
                var now = UnityHost.PlayingOneShots((AudioSource)Get(_steps, "_source"));
                // A step counts only when the number of playing one-shots grows, and the last
                // entry is taken as the new clip.
                if (now.Length > playing)
                {
                    heard.Add(now[^1].name);
                }
                playing = now.Length;
            }
            return heard;
        }

        private static GameObject Ground(float fromZ, float toZ)
        {
            var ground = GameObject.CreatePrimitive(PrimitiveType.Cube);
            ground.transform.localScale = new Vector3(10f, 1f, toZ - fromZ);
            ground.transform.position = new Vector3(0f, -0.5f, (fromZ + toZ) / 2f);
            return ground;
        }

        [Fact]
        public void WalkingPlaysTheSurfaceStepsAtThePaceWithoutRepeats()
        {
            Walker(() => Add<FootstepsCollider>(PlayerRig.Floor(), ("_key", Key.Grass)));
            var heard = Listen(3f);
            // At a 0.3 s pace, 3 s gives 10 steps, and the range accepts 9 or 10.
            Assert.InRange(heard.Count, 9, 10);
            Assert.All(heard, clip => Assert.StartsWith("Grass", clip));
            // No clip is played twice in a row.
            Assert.All(heard.Zip(heard.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));

            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            Run(0.2f);
            // Standing still produces no steps. After 1.1 s disabled and then re-enabled, walking
            // again gives 3 or 4 steps in a second, which is the same pace.
            Assert.Empty(Listen(1f));
            _steps.enabled = false;
            Run(1.1f);
            _steps.enabled = true;
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Assert.InRange(Listen(1f).Count, 3, 4);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void TheColliderKeyOrTheMeshColourChoosesTheCollectionElseTheFallback()
        {
            Walker(() =>
            {
                // The walk crosses grass keyed by its collider (z -2 to 3), then a quad with
                // vertex colour (0,210,0) that the test expects to read as sand (z 3 to 6). Last
                // comes plain ground (z 6 to 12), which falls back to gravel, the first
                // collection.
                Add<FootstepsCollider>(Ground(-2f, 3f), ("_key", Key.Grass));
                var mesh = new Mesh
                {
                    vertices = new[] { new Vector3(-5f, 0f, 3f), new Vector3(5f, 0f, 3f), new Vector3(-5f, 0f, 6f), new Vector3(5f, 0f, 6f) },
                    triangles = new[] { 0, 2, 1, 2, 3, 1 },
                    colors32 = Enumerable.Repeat(new Color32(0, 210, 0, 255), 4).ToArray()
                };
                new GameObject("Sand").AddComponent<MeshCollider>().sharedMesh = mesh;
                Ground(6f, 12f);
            });
            var heard = Listen(3f).Select(clip => clip.Split(' ')[0]).ToList();
            Assert.Equal(new[] { "Grass", "Sand", "Gravel" }, heard.Distinct());
        }

        [Fact]
        public void ASlowdownSurfaceSlowsTheSteps()
        {
            Walker(() =>
            {
                var floor = PlayerRig.Floor();
                floor.tag = "SlowdownSurface";
                floor.AddComponent<SlowdownSurface>();
            }, player =>
            {
                var down = new GameObject("Down");
                down.transform.SetParent(player.transform, false);
                down.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                // The caster casts 3 units from a child rotated 90° about x, so the cast points
                // along the player's down axis. It is handed the footsteps player.
                Add<SlowdownCaster>(player, ("_iSlowdownable", (MonoBehaviour)player.GetComponent<PlayerMotor>()), ("_castOrigin", down.transform),
                    ("_castLength", 3f), ("_footstepsPlayer", _steps));
            });
            // On the slowdown floor, 3 s yields 4 or 5 steps instead of the 9 or 10 heard at full
            // pace.
            Assert.InRange(Listen(3f).Count, 4, 5);
        }
    }
}
