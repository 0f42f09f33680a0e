/*
 * Tests the scene-loading actions, a button-driven loader and two scene controllers against scenes
 * registered with UnityHost. Each registered scene holds a SceneProbe named after it. Every probe
 * appends "wake", "gone" and "done" lines to one static log. A test reads the order of loads,
 * unloads and follow-up actions from that log next to the list of loaded scene names. The
 * control-scene tests swap a different controller into GameManager between the boot scene waking
 * and its Start.
 */
using System.Collections.Generic;
using System.Linq;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Example;
using Norvonor.LPEngine.SceneControllers;
using Norvonor.SceneControl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    /// <summary>What a scene holds for these tests: an object that records its waking, its going and its action.</summary>
    public class SceneProbe : BaseAction
    {
        /// <summary>
        /// The log is static, so it is shared by every probe and every test. xUnit builds a new
        /// class instance for each test, so the constructor clears the log per test.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        private void Awake() => Log.Add("wake " + name);

        private void OnDestroy() => Log.Add("gone " + name);

        public override void DoAction() => Log.Add("done " + name);
    }

    public class SceneLoadingTests : World
    {
        public SceneLoadingTests()
        {
            SceneProbe.Log.Clear();
        }

        /// <summary>Registers scenes that each hold one probe named after the scene.</summary>
        internal static void Scenes(params string[] names)
        {
            foreach (var name in names)
            {
                // A foreach variable is fresh on each pass, so each scene's factory spawns a probe
                // with its own name.
                UnityHost.RegisterScene(name, () => Probe(name));
            }
        }

        internal static SceneProbe Probe(string name) => Spawn(name, go => go.AddComponent<SceneProbe>()).GetComponent<SceneProbe>();

        /// <summary>
        /// Names come back in SceneManager's order, which the assertions rely on.
        /// </summary>
        internal static string[] Loaded() => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

        /// <summary>
        /// The action sits on an empty object named after its type, with its private fields set by
        /// name.
        /// </summary>
        internal static T Action<T>(params (string, object)[] fields) where T : BaseAction => Add<T>(Spawn(typeof(T).Name, _ => { }), fields);

        /// <summary>
        /// A new probe is wrapped as the follow-up list; its "done" line shows that the follow-ups
        /// ran.
        /// </summary>
        private static BaseAction[] Then(string name) => new BaseAction[] { Probe(name) };

        [Fact]
        public void LoadScenesActionReplacesTheScenesThenRunsTheFollowupsThatSurvived()
        {
            Boot();
            Scenes("Level", "SubA", "SubB");
            var kept = Probe("kept");
            // Only this probe survives the load. The other follow-up is destroyed with Boot, so it
            // logs "gone" and never "done".
            Object.DontDestroyOnLoad(kept.gameObject);
            var action = Action<LoadScenesAction>(("_mainSceneName", "Level"), ("_subSceneNames", new[] { "SubA", "SubB" }),
                ("_onAllScenesLoaded", new BaseAction[] { kept, Probe("dropped") }));
            // Clearing here drops the wake lines of the probes spawned above, so only lines caused
            // by the load are compared.
            SceneProbe.Log.Clear();

            action.DoAction();
            Frames(5);

            Assert.Equal(new[] { "Level", "SubA", "SubB" }, Loaded());
            Assert.Equal(new[] { "gone dropped", "wake Level", "wake SubA", "wake SubB", "done kept" }, SceneProbe.Log);
            // The main scene becomes the active scene.
            Assert.Equal("Level", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void SubscenesLoadBesideTheLoadedOnesOrReplaceThemAndUnload()
        {
            Boot();
            Scenes("SubA", "SubB", "SubC");
            var add = Action<LoadSubsceneAction>(("_subSceneNames", new[] { "SubA", "SubB" }), ("_onSubscenesLoaded", Then("added")));
            // With clearing set, SubA and SubB are unloaded before SubC wakes, as the expected log
            // shows.
            var replace = Action<LoadSubsceneAction>(("_subSceneNames", new[] { "SubC" }), ("_clearLoadedSubscenes", true), ("_onSubscenesLoaded", Then("replaced")));
            var unload = Action<UnloadSubsceneAction>(("_subSceneNames", new[] { "SubC" }), ("_onScenesUnloaded", Then("unloaded")));
            SceneProbe.Log.Clear();

            add.DoAction();
            Frames(3);
            Assert.Equal(new[] { "Boot", "SubA", "SubB" }, Loaded());
            replace.DoAction();
            Frames(3);
            Assert.Equal(new[] { "Boot", "SubC" }, Loaded());
            unload.DoAction();
            Frames(3);

            Assert.Equal(new[] { "Boot" }, Loaded());
            // Each follow-up runs after its scenes have woken or gone.
            Assert.Equal(new[] { "wake SubA", "wake SubB", "done added", "gone SubA", "gone SubB", "wake SubC", "done replaced", "gone SubC", "done unloaded" },
                SceneProbe.Log);
        }

        [Fact]
        public void StaggeredLoadsKeepEachOtherAndWaitTheirTime()
        {
            Boot();
            Scenes("SubA", "SubB");
            var action = Action<LoadSubscenesStaggeredAction>(("_subscenesToLoad", new[] { "SubA", "SubB" }), ("_staggerTime", 0.5f),
                ("_onAllScenesLoadedActions", Then("loaded")));

            action.DoAction();
            // With a 0.5-second stagger, only SubA is loaded at 0.4 seconds. By 1.3 seconds SubB
            // has joined, and the follow-up has run exactly once.
            Run(0.4f);
            Assert.Equal(new[] { "Boot", "SubA" }, Loaded());
            Run(0.9f);

            Assert.Equal(new[] { "Boot", "SubA", "SubB" }, Loaded());
            Assert.Equal(1, SceneProbe.Log.Count(l => l == "done loaded"));
        }

        [Fact]
        public void ButtonClickLoadsItsScenesBetweenItsEvents()
        {
            Boot();
            Scenes("Level", "SubA");
            var events = new List<string>();
            var button = Spawn("Play", go => go.AddComponent<Button>());
            var loader = Add<LoadScenesOnButtonClick>(button, ("MainSceneToLoad", "Level"), ("SubScenesToLoad", new[] { "SubA" }));
            ((UnityEvent)Get(loader, "OnSceneLoadStart")).AddListener(() => events.Add("start " + string.Join(",", Loaded())));
            ((UnityEvent)Get(loader, "OnSceneLoadEnd")).AddListener(() => events.Add("end " + string.Join(",", Loaded())));
            Frames(1);

            UnityHost.Click(button);
            Frames(4);

            // The start event sees only Boot. The end event sees Level and SubA, which replaced
            // Boot.
            Assert.Equal(new[] { "start Boot", "end Level,SubA" }, events);
        }

        /// <summary>Once the boot scene's objects woke, before GameManager's Start: the scene's controller is the control-scene one.</summary>
        private static void SwapInControlSceneController()
        {
            UnityHost.Step();
            var controller = Add<SceneControllerWithControlScene>(Spawn("ControlSceneController", _ => { }, GameManager.GAME.transform), ("_controlSceneName", "Control"));
            // The private field is overwritten by name, so GameManager uses this controller when
            // it starts.
            UnityHost.SetField(GameManager.GAME, "_sceneController", controller);
        }

        [Fact]
        public void ControlSceneControllerBootsThroughItsControlSceneAndKeepsIt()
        {
            BootScene.Register();
            Scenes("Control", "Level", "SubA", "SubB", "SubC");
            // Boot is loaded alone, and the swapped controller is expected to bring in Control
            // ahead of it.
            SceneManager.LoadScene(BootScene.SCENE_NAME);
            SwapInControlSceneController();
            Frames(3);
            Assert.True(GameManager.IS_INITIALIZED);
            Assert.Equal(new[] { "Control", "Boot" }, Loaded());
            SceneProbe.Log.Clear();

            var loaded = 0;
            // Loading Level replaces Boot but keeps Control first in the list.
            GameManager.SCENE.LoadScenes("Level", new[] { "SubA" }, () => loaded++);
            Frames(3);
            Assert.Equal(new[] { "Control", "Level", "SubA" }, Loaded());
            GameManager.SCENE.LoadSubScenes(new[] { "SubA", "SubB" }, () => loaded++);
            // Both calls are made in the same frame. Both finish within three frames, for three
            // callbacks in all.
            GameManager.SCENE.UnloadSubscenes(new[] { "Level" }, () => loaded++);
            Frames(3);

            Assert.Equal(new[] { "Control", "SubA", "SubB" }, Loaded());
            Assert.Equal(3, loaded);
            // The expected log records the Control probe going and waking once before Level loads,
            // and Level going last.
            Assert.Equal(new[] { "gone Control", "wake Control", "wake Level", "wake SubA", "wake SubB", "gone Level" }, SceneProbe.Log);

            GameManager.SCENE.LoadSubScenesStaggered(new[] { "SubC" }, 0.5f, () => loaded++);
            GameManager.SCENE.LoadSubScenesStaggered(new[] { "Level" }, 0f, () => loaded++);
            GameManager.SCENE.LoadSubScenes(new[] { "SubB" }, () => loaded++);
            Run(1f);
            // Three queued calls finish within a second. SubB is already loaded and is not
            // doubled. SubC lands before Level despite Level's zero stagger, so the calls run in
            // the order made.
            Assert.Equal((6, "Control,SubA,SubB,SubC,Level"), (loaded, string.Join(",", Loaded())));
        }

        [Fact]
        public void ControlSceneControllerFindingItsSceneLoadedKeepsTheScenesAsTheyAre()
        {
            BootScene.Register();
            Scenes("Control");
            SceneManager.LoadScene("Control");
            // Control is already loaded before Boot is added beside it.
            SceneManager.LoadScene(BootScene.SCENE_NAME, LoadSceneMode.Additive);
            SwapInControlSceneController();
            SceneProbe.Log.Clear();
            Frames(3);

            Assert.True(GameManager.IS_INITIALIZED);
            Assert.Equal(new[] { "Control", "Boot" }, Loaded());
            // Finding its scene in place, the controller loads and unloads nothing, so no probe
            // logs.
            Assert.Empty(SceneProbe.Log);
        }

        [Fact]
        public void NorvonorSceneControllerSwapsScenesAndQueuesSubscenes()
        {
            Boot();
            Scenes("A", "B", "C");
            var controller = Add<SceneController>(Spawn("SceneController", _ => { }));
            // This controller sits on a plain object, so Init is called by hand.
            controller.Init();
            var loadedNames = new List<string>();
            controller.d_OnSceneLoaded += loadedNames.Add;
            var done = 0;
            controller.SubscribeToOnScenesLoaded(() => done++);

            var promise = controller.LoadScenes(new[] { "A", "B" }, false);
            Frames(3);
            Assert.True(promise.IsFulfilled());
            // The second call leaves Boot, B and C. A is unloaded, and B is not reported loaded
            // again, so it was kept.
            controller.LoadScenes(new[] { "B", "C" });
            Frames(4);
            Assert.Equal(new[] { "Boot", "B", "C" }, Loaded());
            controller.QueueSubForLoad(new[] { "A" });
            // One queued load and one queued unload, processed over the next frames, leave Boot, C
            // and A.
            controller.QueueSubForUnload(new[] { "B" });
            Frames(5);

            Assert.Equal(new[] { "Boot", "C", "A" }, Loaded());
            Assert.Equal(new[] { "A", "B", "C", "A" }, loadedNames);
            // The subscriber runs once per LoadScenes call. The queued subscene work adds no run.
            Assert.Equal(2, done);
        }
    }
}
