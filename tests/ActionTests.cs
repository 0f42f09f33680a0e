using System.Linq;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Actions.DebugActions;
using Norvonor.LPEngine.Npcs;
using Norvonor.LPEngine.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class ActionTests : SceneWorld
    {
        private static GameObject[] Objects(int count) => Enumerable.Range(0, count).Select(i => new GameObject("Object" + i)).ToArray();

        [Fact]
        public void ObjectActionsChangeTheSceneAsNamed()
        {
            Boot();
            var floor = PlayerRig.Floor();
            floor.layer = 8;
            var player = PlayerRig.Build(Vector3.zero).Player.transform;
            var things = Objects(7);
            Add<TentDoorController>(new GameObject("Tent"), ("_leftDoorUnlockedObject", things[0]), ("_leftDoorLockedObject", things[1]),
                ("_rightDoorUnlockedObject", things[2]), ("_rightDoorLockedObject", things[3]));
            var dropper = new GameObject("Dropper");
            dropper.transform.position = new Vector3(2f, 2f, 0f);
            // A 90° turn about x points the dropper's forward axis straight down, towards the
            // floor under (2, 2, 0).
            dropper.transform.Rotate(Vector3.right, 90f);
            var crate = new GameObject("Crate");
            crate.SetActive(false);
            var target = new GameObject("Target");
            target.transform.SetPositionAndRotation(new Vector3(1f, 2f, 3f), Quaternion.Euler(0f, 90f, 0f));
            var lantern = new GameObject("Lantern");
            lantern.transform.position = new Vector3(0f, 1f, 2f);
            var keep = new GameObject("Keep");
            var toggle = Action<ToggleActiveGameObject>(("_startObj", things[4]), ("_toggleObj", things[5]));
            Frames(1);
            Assert.False(things[5].activeSelf);

            toggle.DoAction();
            Action<SetTentDoorStateAction>(("_isLeftDoorLocked", true)).DoAction();
            // The null entry must be skipped without stopping the rest of the array.
            Action<SetGameObjectArrayActiveStateAction>(("_gameObjects", new[] { things[6], null }), ("_toState", false)).DoAction();
            // The shelf lies in the drop path, but the cast uses only layer 8, the floor's layer,
            // so the crate must still reach (2, 0, 0).
            Box("Shelf", new Vector3(2f, 1f, 0f), go => go.transform.localScale = Vector3.one * 0.2f);
            Spawn("Drop", go => Add<DropGameObjectAction>(go, ("_castDropOrigin", dropper.transform), ("_objectToDrop", crate), ("_castLayer", 8)))
                .GetComponent<DropGameObjectAction>().DoAction();
            Action<SendTransformToOtherTransform>(("_objToSend", keep.transform), ("_sentToObj", target.transform)).DoAction();
            Action<FollowPlayerWithSameOffsetAction>(("_objectToFollowPlayer", lantern.transform)).DoAction();
            Action<SaveThisGameObjectAction>(("_overrideObject", keep)).DoAction();
            Action<DestroyThisGameObjectAction>(("_overrideObjectToDestroy", target)).DoAction();
            // The order is: left door unlocked and locked, right door unlocked and locked, toggle
            // start and target, the array's object, then the crate. Locking the left door swaps
            // only the left pair, and the toggle swaps its own two.
            Assert.Equal(new[] { false, true, true, false, false, true, false, true }, things.Append(crate).Select(t => t.activeSelf));
            Near(new Vector3(2f, 0f, 0f), crate.transform.position);
            Near(new Vector3(0f, 90f, 0f), keep.transform.eulerAngles);
            Frames(1);
            // A destroyed object compares equal to null only once the frame has ended.
            Assert.True(target == null);

            // The lantern's offset (0, 1, 2) from the player at the origin turns 90° with the
            // player to (2, 1, 0). Added to (3, 0, 0), that gives (5, 1, 0).
            player.position = new Vector3(3f, 0f, 0f);
            player.Rotate(Vector3.up, 90f);
            Frames(3);
            Near(new Vector3(5f, 1f, 0f), lantern.transform.position);
            // The load is queued, so it only takes effect over the next frames. A single-mode load
            // destroys the crate, while the saved object and the following lantern must survive
            // it.
            SceneManager.LoadScene("Elsewhere");
            Frames(2);
            Assert.True(keep != null && lantern != null && crate == null);
        }

        [Fact]
        public void RandomPicksRunEachOnceBeforeRepeating()
        {
            Boot();
            var tallies = new[] { Count(), Count(), Count() };
            var looping = Action<RandomAction>(("_actions", Acts(tallies)));
            var once = Action<RandomAction>(("_actions", Acts(tallies)), ("_looping", false));
            // Three picks per round cover all three actions, so each tally equals the round
            // number.
            for (var round = 1; round <= 3; round++)
            {
                for (var i = 0; i < 3; i++)
                {
                    looping.DoAction();
                }
                Assert.All(tallies, t => Assert.Equal(round, t.Runs));
            }
            // A non-looping pick stops after one pass. Of five calls only three run, giving 3 + 1
            // = 4 runs per tally.
            for (var i = 0; i < 5; i++)
            {
                once.DoAction();
            }
            Assert.All(tallies, t => Assert.Equal(4, t.Runs));

            var shown = Objects(3);
            var single = Action<RandomSingleActiveGameObjectArrayAction>(("_gameObjects", shown));
            // Starting at -1 lets the first pick be any index. After that, no index may come up
            // twice in a row.
            var last = -1;
            for (var i = 0; i < 20; i++)
            {
                single.DoAction();
                var active = System.Array.FindIndex(shown, s => s.activeSelf);
                Assert.Single(shown, s => s.activeSelf);
                Assert.NotEqual(last, active);
                last = active;
            }
        }

        [Fact]
        public void CollectedEventAndDelayedActionsRunWhenDue()
        {
            Boot();
            Tally now = Count(), later = Count(), random = Count();
            var fired = 0;
            var unityEvent = new UnityEvent();
            unityEvent.AddListener(() => fired++);
            var delayed = Action<DelayedAction>(("_delayInSeconds", 1f), ("_actions", Acts(later)));
            var randomDelay = Action<DelayedRandomLengthAction>(("_minDelay", 0.5f), ("_maxDelay", 0.8f), ("_actionsAfterDelay", Acts(random)));
            // The collection also starts both delayed actions. Starting them again just below must
            // not add a second run, because each is counted once after the wait.
            Action<ActionCollectionAction>(("_actions", Acts(now, delayed, randomDelay, Action<UnityEventAction>(("_onAction", unityEvent))))).DoAction();
            delayed.DoAction();
            randomDelay.DoAction();
            Assert.Equal((1, 1, 0, 0), (now.Runs, fired, later.Runs, random.Runs));
            // During the pause the random delay still elapses: 0.45 s is short of its 0.5 minimum
            // and 0.85 s is past its 0.8 maximum. The 1 s delay has still not fired after 1.35 s.
            GameManager.GAME.SetPause(true, null, "PAUSE_MENU_LOCK");
            Run(0.45f);
            Assert.Equal(0, random.Runs);
            Run(0.4f);
            Assert.Equal(1, random.Runs);
            Run(0.5f);
            Assert.Equal(0, later.Runs);
            GameManager.GAME.SetPause(false, null, "PAUSE_MENU_LOCK");
            Frames(2);
            Assert.Equal((1, 1), (later.Runs, random.Runs));
            randomDelay.DoAction();
            // Deactivating and reactivating between two starts must not leave two runs pending.
            // After 0.9 s, past the 0.8 maximum, only one more run is counted.
            randomDelay.gameObject.SetActive(false);
            randomDelay.gameObject.SetActive(true);
            randomDelay.DoAction();
            Run(0.9f);
            Assert.Equal(2, random.Runs);
        }

        [Fact]
        public void MovingActionsMoveAtTheirPace()
        {
            Boot();
            var spots = Objects(2);
            spots[0].transform.position = new Vector3(5f, 0f, 0f);
            spots[1].transform.position = new Vector3(-5f, 0f, 0f);
            var goal = new GameObject("Goal");
            goal.transform.position = new Vector3(0f, 0f, 4f);
            var cart = new GameObject("Cart");
            var arrived = Count();
            var npc = Spawn("Npc", go => go.AddComponent<NpcMotor>());
            Action<MoveToRandomTransformAction>(("_objToMove", npc), ("_randomTransforms", spots.Select(s => s.transform).ToArray())).DoAction();
            var x = npc.transform.position.x;
            // The NPC jumps straight to one of the spots at x = 5 or -5.
            Assert.Equal(5f, Mathf.Abs(x));
            Action<NpcDoJump>(("_npc", npc.GetComponent<NpcMotor>())).DoAction();
            Action<LerpAction>(("_metersPerSecond", 2f), ("_lerpObj", cart), ("_goalObj", goal), ("_onLerpCompletedActions", Acts(arrived))).DoAction();
            // At 2 m per second, 0.25 s takes the cart 0.5 m towards z = 4.
            Run(0.25f);
            Assert.InRange(npc.transform.position.y, 0.45f, 0.5f);
            Assert.InRange(cart.transform.position.z, 0.45f, 0.55f);
            // With the scale at 2, the cart covers 4 m per run second. It reaches 2.5 m after the
            // next 0.5 s, and arrives only during the last 0.55 s.
            Action<SetTimeScaleDebugAction>(("_timeScale", 2f)).DoAction();
            Run(0.5f);
            Near(new Vector3(x, 0f, 0f), npc.transform.position);
            Assert.Equal(0, arrived.Runs);
            Run(0.55f);
            Near(new Vector3(0f, 0f, 4f), cart.transform.position);
            Assert.Equal(1, arrived.Runs);
        }

        [Fact]
        public void AKeyedActionRunsFromTheDebugTerminal()
        {
            Boot();
            var rung = Count();
            Action<KeyedAction>(("_key", "ring"), ("_actions", Acts(rung)));
            TMP_InputField input = null;
            TextMeshProUGUI output = null;
            Spawn("Terminal", go =>
            {
                var root = new GameObject("Root");
                root.transform.SetParent(go.transform);
                input = root.AddComponent<TMP_InputField>();
                output = root.AddComponent<TextMeshProUGUI>();
                Add<TerminalView>(go, ("_terminalRoot", root), ("_scrollbar", root.AddComponent<Scrollbar>()), ("_outputText", output), ("_inputField", input));
            });
            // SubmitInput fails on an unfocused field, so its success below shows that this key
            // opened the terminal and focused the input.
            UnityHost.PressKey(KeyCode.BackQuote);
            Frames(1);
            Assert.True(UnityHost.SubmitInput(input, "do ring"));
            Assert.Equal(1, rung.Runs);
            Assert.Contains("do ring - ACTION FOUND", output.text);
        }
    }
}
