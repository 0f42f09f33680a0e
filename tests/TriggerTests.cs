using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Actions.Triggers;
using Norvonor.LPEngine.Transitions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class TriggerTests : SceneWorld
    {
        [Fact]
        public void WalkingThroughATriggerFiresItsTaggedActions()
        {
            Boot();
            var player = Rig(Vector3.zero);
            Tally entered = Count(), left = Count(), npcOnly = Count();
            GameObject inside = new GameObject("Inside"), outside = new GameObject("Outside");
            Box("Doorway", new Vector3(0f, 1f, 3f), go =>
            {
                Add<OnTriggerEnterActionTrigger>(go, ("_requiredTag", "Player"), ("_actions", Acts(entered)));
                Add<OnTriggerExitActionTrigger>(go, ("_requiredTag", "Player"), ("_actions", Acts(left)));
                Add<InTriggerToggle>(go, ("_objectIn", inside), ("_objectOut", outside), ("_requiredTag", "Player"));
            }, true);
            Box("NpcGate", new Vector3(0f, 1f, 3f), go => Add<OnTriggerEnterActionTrigger>(go, ("_requiredTag", "Npc"), ("_actions", Acts(npcOnly))), true);
            Frames(1);
            Assert.True(outside.activeSelf && !inside.activeSelf);
            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Run(0.8f);
            Assert.Equal((1, 0, 0, true, false), (entered.Runs, left.Runs, npcOnly.Runs, inside.activeSelf, outside.activeSelf));
            Run(1.5f);
            Assert.Equal((1, 1, 0, false, true), (entered.Runs, left.Runs, npcOnly.Runs, inside.activeSelf, outside.activeSelf));
            Assert.True(player.position.z > 4.5f);
        }

        [Fact]
        public void SceneStartTriggersWaitForTheGameAndRunFirstStartActionsOnce()
        {
            Tally started = Count(), firstStart = Count(), shown = Count(), camp = Count();
            BootWith(() => Spawn("Start", go => Add<OnSceneStartWithTransitionActionTrigger>(go, ("_transitionType", TransitionManager.TransitionTypes.Fade),
                ("_actions", Acts(started)), ("_onTransitionEnd", Acts(shown)), ("_onFirstSceneStartActions", Acts(firstStart)))));
            Assert.Equal((1, 1, 0), (started.Runs, firstStart.Runs, shown.Runs));
            Run(1.5f);
            Assert.Equal(1, shown.Runs);
            UnityHost.RegisterScene("Camp", () =>
            {
                Spawn("CampStart", go => Add<OnSceneStartActionTrigger>(go, ("_actions", Acts(camp))));
                Spawn("Start", go => Add<OnSceneStartWithTransitionActionTrigger>(go, ("_skipTransition", true), ("_actions", Acts(started)), ("_onFirstSceneStartActions", Acts(firstStart))));
            });
            SceneManager.LoadScene("Camp", LoadSceneMode.Additive);
            Frames(3);
            Assert.Equal((1, 2, 1), (camp.Runs, started.Runs, firstStart.Runs));
            GameManager.SetComingFromChapterSelect();
            SceneManager.LoadScene("Camp", LoadSceneMode.Additive);
            Frames(3);
            Assert.Equal((2, 3, 2), (camp.Runs, started.Runs, firstStart.Runs));
        }

        [Fact]
        public void EnableClickAndCachedTriggersRunTheirActions()
        {
            Boot();
            Tally enabled = Count(), clicked = Count(), first = Count(), second = Count();
            var lamp = Spawn("Lamp", go => Add<OnEnableActionTrigger>(go, ("_onEnableAction", enabled)));
            lamp.SetActive(false);
            lamp.SetActive(true);
            var button = Spawn("Button", go => Add<OnButtonClickAction>(go, ("_onButtonClickedAction", clicked)).gameObject.AddComponent<Button>());
            Frames(1);
            UnityHost.Click(button.gameObject);
            var fire = Action<FireCachedActionsAction>();
            Spawn("CacheA", go => Add<CachedActionTrigger>(go, ("_actions", Acts(first))));
            fire.DoAction();
            var b = Spawn("CacheB", go => Add<CachedActionTrigger>(go, ("_actions", Acts(second))));
            fire.DoAction();
            b.SetActive(false);
            fire.DoAction();
            Assert.Equal((2, 1, 1, 1), (enabled.Runs, clicked.Runs, first.Runs, second.Runs));
        }

        [Fact]
        public void ALookedAtObjectFiresWhileSeenWithinItsDistance()
        {
            Boot();
            var player = Rig(Vector3.zero);
            Add<IsLookingActor>(player.gameObject, ("_lookCastOrigin", player.Find("Eye")), ("_lookDistance", 5f));
            Tally seen = Count(), unseen = Count(), far = Count();
            Box("Painting", new Vector3(0f, 1f, 1.5f), go => Add<IsLookedAtActionTrigger>(go, ("_maxDistance", 2f), ("_lookedAtActions", Acts(seen)), ("_lookedAwayActions", Acts(unseen))));
            Box("Mural", new Vector3(0f, 1f, -3f), go => Add<IsLookedAtActionTrigger>(go, ("_maxDistance", 2f), ("_lookedAtActions", Acts(far)), ("_lookedAwayActions", Acts())));
            Frames(3);
            Assert.Equal((1, 0), (seen.Runs, unseen.Runs));
            player.Rotate(Vector3.up, 180f);
            Frames(3);
            Assert.Equal((1, 1, 0), (seen.Runs, unseen.Runs, far.Runs));
            player.Rotate(Vector3.up, 180f);
            Frames(1);
            var screen = Box("Screen", new Vector3(0f, 1f, 0.8f), go => go.transform.localScale = new Vector3(1f, 1f, 0.1f));
            Frames(3);
            Assert.Equal((2, 2), (seen.Runs, unseen.Runs));
            screen.SetActive(false);
            Frames(1);
            Add<IsLookedAtActionTrigger>(screen, ("_maxDistance", 0.5f), ("_lookedAtActions", Acts()), ("_lookedAwayActions", Acts()));
            screen.SetActive(true);
            Frames(3);
            Assert.Equal((3, 3), (seen.Runs, unseen.Runs));
        }

        [Fact]
        public void DirectionalTriggersPickByWhereThePlayerStandsAndFaces()
        {
            Boot();
            var player = Rig(new Vector3(0f, 0f, 0.5f));
            GameObject front = new GameObject("Front"), back = new GameObject("Back"), plain = new GameObject("Plain");
            Tally facing = Count(), away = Count();
            var frontOption = new DirectionalToggleOption { Values = new Vector2(-90f, 90f), Display = front };
            var backOption = new DirectionalToggleOption { Values = new Vector2(90f, 270f), Display = back };
            var facingOption = new DirectionalActionOption { Values = new Vector2(-45f, 45f), BaseAction = facing };
            Box("Porch", Vector3.zero, go =>
            {
                go.transform.localScale = new Vector3(4f, 4f, 4f);
                Add<InTriggerDirectionalToggle>(go, ("_toggles", new[] { frontOption, backOption }), ("_defaultObject", plain), ("_requiredTag", "Player"));
                Add<InTriggerDirectionalActions>(go, ("_toggles", new[] { facingOption }), ("_defaultAction", away));
            }, true);
            Assert.Equal(1, away.Runs);
            Frames(3);
            Assert.Equal((true, false, false, 1), (front.activeSelf, back.activeSelf, plain.activeSelf, facing.Runs));
            player.position = new Vector3(0f, 0f, -0.5f);
            player.Rotate(Vector3.up, 180f);
            Frames(3);
            Assert.Equal((true, false, 1, 2), (back.activeSelf, front.activeSelf, facing.Runs, away.Runs));
            player.position = new Vector3(9f, 0f, 0f);
            Frames(2);
            Assert.True(plain.activeSelf && !back.activeSelf);
        }
    }
}
