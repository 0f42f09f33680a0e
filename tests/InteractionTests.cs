/*
 * Helpers in SceneWorld build a floor and the player rig, press interact across two frames, spawn
 * box colliders, create action components with private fields set by name, and count action runs.
 * InteractionTests use them to check which interactable the player's interactor picks, by ray or
 * by sphere cast. They also check how the interaction UI shows its label through the slide-on,
 * word-write and fade-on handlers, with each handler's text, alignment and colour, and how
 * cleared, multi-prompt and one-shot interactables behave. Each test boots, places objects,
 * advances time with Run or Frames, and asserts prompt text, counts and the active interactable.
 */
using System;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Example;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    /// <summary>Helpers of the interaction, dialog, scene-state, trigger, action and spline tests.</summary>
    public abstract class SceneWorld : World
    {
        /// <summary>A floor and the active player rig, tagged "Player"; returns the player.</summary>
        protected static Transform Rig(Vector3 at = default)
        {
            PlayerRig.Floor();
            var player = PlayerRig.Build(at).Player.transform;
            player.gameObject.tag = "Player";
            return player;
        }

        /// <summary>
        /// Presses on one frame and releases on the next, so each call produces one down frame and
        /// ends released. That lets consecutive calls register as separate presses.
        /// </summary>
        protected static void Press()
        {
            UnityHost.PressButton("Interact_Keyboard");
            UnityHost.Step();
            UnityHost.ReleaseButton("Interact_Keyboard");
            UnityHost.Step();
        }

        /// <summary>
        /// The collider is added before setup runs, so components added in setup find it. A
        /// non-trigger box also blocks casts, which is how the wall test uses it.
        /// </summary>
        protected static GameObject Box(string name, Vector3 position, Action<GameObject> setup, bool trigger = false) => Spawn(name, go =>
        {
            go.transform.position = position;
            go.AddComponent<BoxCollider>().isTrigger = trigger;
            setup(go);
        });

        /// <summary>
        /// Creates a bare object named after the type and sets the listed private fields on the new
        /// component.
        /// </summary>
        protected static T Action<T>(params (string field, object value)[] fields) where T : Component => Add<T>(new GameObject(typeof(T).Name), fields);

        protected static BaseAction[] Acts(params BaseAction[] actions) => actions;

        protected static Tally Count() => new GameObject("Tally").AddComponent<Tally>();

        /// <summary>
        /// The root must be a Component, such as the Transform passed by Prompt. A path that
        /// matches nothing makes GetComponent fail with a null reference.
        /// </summary>
        protected static T Find<T>(object root, string path) => ((Component)root).transform.Find(path).GetComponent<T>();

        /// <summary>
        /// Allows 0.01 units of error before the assertion fails.
        /// </summary>
        protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"{expected} != {actual}");

        /// <summary>A probe standing where a scene's action would: counts its runs.</summary>
        public class Tally : BaseAction
        {
            public int Runs;

            public override void DoAction() => Runs++;
        }
    }

    public class InteractionTests : SceneWorld
    {
        private static TextMeshProUGUI Prompt(string path) => Find<TextMeshProUGUI>(((GameObject)Get(GameManager.INTERACTION_UI, "_interactionUiRoot")).transform, path);

        [Fact]
        public void LookingAtAnInteractableShowsItsPromptAndInteractRunsItsActions()
        {
            // The slide-on text's y is set to 30 before the scene starts, so the test can see that
            // showing and hiding only move x.
            BootWith(() => UnityEngine.Object.FindObjectOfType<SlideOnArrangement>().InteractionText.rectTransform.anchoredPosition = new Vector2(0f, 30f));
            Rig();
            var door = new GameObject("Door");
            // The lever sits 1.5 ahead at height 1, where the rig's ray meets it. Its single
            // action targets the separate door object.
            var lever = Box("Lever", new Vector3(0f, 1f, 1.5f), go => Add<Interactable>(go, ("_interactionLabel", "Pull"),
                ("_actions", Acts(Action<SetGameObjectActiveStateAction>(("_overrideGameObject", door))))).gameObject.AddComponent<AllowAmbientAnimationInteractableModifier>());
            // 0.3 seconds lets the cast pick the lever and the slide-on finish.
            Run(0.3f);
            var text = Prompt("SlideOn/Text");
            Assert.True(GameManager.INTERACTION_UI.IsShowing && lever.GetComponent<Interactable>().AllowAmbientAnimation);
            Assert.Equal(("Pull", new Vector2(0f, 30f)), (text.text, text.rectTransform.anchoredPosition));
            Press();
            Assert.False(door.activeSelf);

            // Moving the lever out of reach hides the UI, empties the text and slides it out to x
            // = -100 while y stays 30.
            lever.transform.position = new Vector3(5f, 1f, 5f);
            Run(0.3f);
            Assert.False(GameManager.INTERACTION_UI.IsShowing);
            Assert.Equal(("", new Vector2(-100f, 30f)), (text.text, text.rectTransform.anchoredPosition));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void TurningFromAnInteractableToAWallOrAnotherClearsItAndThePromptFollowsAfterTheUiWasHidden()
        {
            Boot();
            var interactor = Rig().GetComponent<Interactor>();
            var cleared = Count();
            // The tally is hooked to the lever's cleared event, so each loss of focus adds one
            // run.
            Box("Lever", new Vector3(0f, 1f, 1.5f), go => Add<Interactable>(go, ("_interactionLabel", "Pull"), ("_onClearedActiveInteractable", (BaseAction)cleared)));
            Run(0.1f);
            // The slide-on handler is disabled and re-enabled while showing the lever, to check
            // that it still works after that.
            var handler = UnityEngine.Object.FindObjectOfType<SlideOnTextDisplayHandler>().gameObject;
            handler.SetActive(false);
            handler.SetActive(true);
            // A thin wall at 0.6 between player and lever blocks the ray: the lever is cleared
            // once and nothing is active.
            var wall = Box("Wall", new Vector3(0f, 1f, 0.6f), go => go.transform.localScale = new Vector3(1f, 1f, 0.1f));
            Run(0.3f);
            Assert.Equal((1, null), (cleared.Runs, interactor.ActiveInteractable));
            wall.SetActive(false);
            Run(0.3f);
            // With the wall gone the lever is picked again. The cup at 0.8 is nearer than the
            // lever, takes over and clears the lever a second time, and the toggled handler still
            // shows "Take".
            Box("Cup", new Vector3(0f, 1f, 0.8f), go => Add<Interactable>(go, ("_interactionLabel", "Take")).transform.localScale = new Vector3(1f, 1f, 0.1f));
            Run(0.5f);
            Assert.Equal((2, "Take"), (cleared.Runs, Prompt("SlideOn/Text").text));
        }

        [Fact]
        public void ASphereCastFindsInteractablesWhoseArgsPickTheirPromptHandler()
        {
            Boot();
            PlayerRig.Floor();
            var rig = PlayerRig.Build(Vector3.zero, false);
            var player = rig.Player.gameObject;
            // The rig's ray interactor is replaced by a sphere cast from the Eye child with a
            // 2-unit reach. The player motor is rewired to it, and the rig is made active through
            // the action.
            UnityEngine.Object.DestroyImmediate(player.GetComponent<RayCastInteractor>());
            var sphere = Add<SphereCastInteractor>(player, ("_castOrigin", player.transform.Find("Eye")), ("_maxCastDistance", 2f));
            UnityHost.SetField(player.GetComponent<PlayerMotor>(), "_interactor", (Interactor)sphere);
            Action<SetActivePlayerAndCamera>(("_playerAndCam", (BasePlayerAndCameraSingleton)rig)).DoAction();
            Action<SetInteractColorAction>(("_uiColor", Color.red)).DoAction();
            // The sign sits 0.8 to the side. Its args select the word-write handler with right
            // alignment, while the cup's args select fade-on. The cup starts far out of reach.
            var sign = Box("Sign", new Vector3(0.8f, 1f, 1.5f), go => Add<WordWriteOnAlignmentArgs>(Add<Interactable>(go, ("_interactionLabel", "Read the sign")).gameObject,
                ("_alignment", TextAlignmentOptions.Right)));
            var cup = Box("Cup", new Vector3(9f, 1f, 9f), go => Add<Interactable>(go, ("_interactionLabel", "Take")).gameObject.AddComponent<WordFadeOnAlignmentArgs>());
            Frames(3);
            var words = Prompt("WordWrite/Text");
            // Three frames in, the text is only partly written: the last word is still wrapped in
            // a fully transparent tag.
            Assert.Contains("<alpha=#00>sign</color>", words.text);
            Run(0.5f);
            // After half a second the whole label shows, with the sign's alignment and the colour
            // set by SetInteractColorAction.
            Assert.Equal(("Read the sign", TextAlignmentOptions.Right, Color.red), (words.text, words.alignment, words.color));

            // Swapping which object is in reach hands the prompt from word-write to fade-on. Three
            // frames later the fade's alpha is still between 0.01 and 0.5, and it reaches full red
            // by 0.3 seconds.
            sign.transform.position = new Vector3(9f, 1f, -9f);
            cup.transform.position = new Vector3(-0.8f, 1f, 1.5f);
            Frames(3);
            var fade = Prompt("FadeOn/Text");
            Assert.False(words.gameObject.activeInHierarchy);
            Assert.Equal("Take", fade.text);
            Assert.InRange(fade.color.a, 0.01f, 0.5f);
            Run(0.3f);
            Assert.Equal(Color.red, fade.color);
            cup.transform.position = new Vector3(9f, 1f, 9f);
            Run(0.3f);
            Assert.Equal("", fade.text);
            Assert.Null(sphere.ActiveInteractable);

            // The word handler is disabled and re-enabled while showing, and the sign then leaves
            // and returns. The full label must still be written out again.
            sign.transform.position = new Vector3(0.8f, 1f, 1.5f);
            Frames(3);
            var wordHandler = UnityEngine.Object.FindObjectOfType<WordWriteTextDisplayHandler>().gameObject;
            wordHandler.SetActive(false);
            wordHandler.SetActive(true);
            sign.transform.position = new Vector3(9f, 1f, -9f);
            Frames(3);
            sign.transform.position = new Vector3(0.8f, 1f, 1.5f);
            Run(0.5f);
            Assert.Equal("Read the sign", words.text);
        }

        [Fact]
        public void AWordWriteDefaultPromptKeepsItsTextAlignment()
        {
            // The word-write handler becomes the default, with centred text, so an interactable
            // with no args uses it.
            BootWith(() =>
            {
                var words = UnityEngine.Object.FindObjectOfType<WordWriteTextDisplayHandler>();
                ((TextMeshProUGUI)Get(words, "_interactionText")).alignment = TextAlignmentOptions.Center;
                UnityHost.SetField(UnityEngine.Object.FindObjectOfType<InteractionUI>(), "_defaultTextDisplayHandler", words);
            });
            Rig();
            Box("Sign", new Vector3(0f, 1f, 1.5f), go => Add<Interactable>(go, ("_interactionLabel", "Read")));
            Run(0.5f);
            var text = Prompt("WordWrite/Text");
            Assert.Equal(("Read", TextAlignmentOptions.Center), (text.text, text.alignment));
        }

        [Fact]
        public void AFadeOnPromptFadesInToItsTextsOwnColour()
        {
            // The fade-on text is given yellow before start. The prompt must end in that colour,
            // with no interact colour set.
            BootWith(() => ((TextMeshProUGUI)Get(UnityEngine.Object.FindObjectOfType<FadeOnTextDisplayHandler>(), "_fadeOnText")).color = Color.yellow);
            Rig();
            Box("Cup", new Vector3(0f, 1f, 1.5f), go => Add<Interactable>(go, ("_interactionLabel", "Take")).gameObject.AddComponent<WordFadeOnAlignmentArgs>());
            Run(0.3f);
            Assert.Equal(("Take", Color.yellow), (Prompt("FadeOn/Text").text, Prompt("FadeOn/Text").color));
        }

        [Fact]
        public void AMultiPromptInteractableStepsThroughItsPromptsAndRestartsWhenLeft()
        {
            Boot();
            var player = Rig();
            Tally knocked = Count(), opened = Count();
            // A trigger box around the player holds three prompts. An extra action is tied to
            // prompt index 1, and the main actions run after the last prompt.
            var door = Box("Door", new Vector3(0f, 1f, 0f), go => Add<InTriggerMultiPromptInteractable>(go, ("_promptStrings", new[] { "Knock", "Knock again", "Open" }),
                ("_promptActions", new[] { new MultiPromptInteractable.OnPromptActions { PromptIndex = 1, OnPromptAction = knocked } }), ("_actions", Acts(opened))), true);
            var text = Prompt("SlideOn/Text");
            Run(0.5f);
            Assert.Equal("Knock", text.text);
            Press();
            Run(0.5f);
            // The first press moves to the second prompt, and by then the index-1 action has run
            // once.
            Assert.Equal(("Knock again", 1), (text.text, knocked.Runs));
            // Leaving the trigger empties the prompt, and coming back restarts at the first
            // prompt.
            player.position = new Vector3(5f, 0f, 0f);
            Run(0.5f);
            Assert.Equal("", text.text);
            player.position = Vector3.zero;
            Run(0.5f);
            Assert.Equal("Knock", text.text);

            Press();
            Press();
            Assert.Equal(0, opened.Runs);
            // The third press in a row, on "Open", runs the main actions once and deactivates the
            // door. The index-1 action has now run twice, once per pass.
            Press();
            Assert.Equal((1, 2, false), (opened.Runs, knocked.Runs, door.activeSelf));
            Run(0.5f);
            Assert.Equal("", text.text);
            Assert.Null(player.GetComponent<Interactor>().ActiveInteractable);
        }

        [Fact]
        public void AOneShotInteractableRunsOnceAndLeaves()
        {
            Boot();
            var interactor = Rig().GetComponent<Interactor>();
            var used = Count();
            var cup = Box("Cup", new Vector3(0f, 1f, 1.5f), go => Add<OneShotInteractable>(go, ("_interactionLabel", "Drink"), ("_actions", Acts(used))));
            Run(0.3f);
            Press();
            Assert.False(cup.activeSelf);
            // The used cup is reactivated, but it no longer offers a label or becomes active, and
            // its action stays at one run.
            cup.SetActive(true);
            Run(0.3f);
            Press();
            Assert.Equal((null, "", 1), (interactor.ActiveInteractable, cup.GetComponent<Interactable>().InteractionLabel, used.Runs));
        }
    }
}
