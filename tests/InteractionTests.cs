using System;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Example;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    /// <summary>Scene-building helpers for the interaction, dialog, scene-state, trigger and action tests.</summary>
    public abstract class SceneWorld : World
    {
        /// <summary>Boots with the boot scene's objects adjusted before their Awake, as other scene data would set them.</summary>
        protected static GameManager BootWith(Action setup)
        {
            UnityHost.RegisterScene(BootScene.SCENE_NAME, () => { BootScene.Build(); setup(); });
            SceneManager.LoadScene(BootScene.SCENE_NAME);
            for (var frame = 0; frame < 10 && !GameManager.IS_INITIALIZED; frame++)
            {
                UnityHost.Step();
            }
            Assert.True(GameManager.IS_INITIALIZED);
            return GameManager.GAME;
        }

        protected static void Press(string button = "Interact_Keyboard")
        {
            UnityHost.PressButton(button);
            UnityHost.Step();
            UnityHost.ReleaseButton(button);
            UnityHost.Step();
        }

        protected static GameObject Box(string name, Vector3 position, Action<GameObject> setup = null, bool trigger = false)
            => Spawn(name, go =>
            {
                go.transform.position = position;
                go.AddComponent<BoxCollider>().isTrigger = trigger;
                setup?.Invoke(go);
            });

        protected static T Action<T>(params (string field, object value)[] fields) where T : Component
            => Add<T>(new GameObject(typeof(T).Name), fields);

        protected static BaseAction[] Acts(params BaseAction[] actions) => actions;

        protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
            => Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

        protected static Tally Count() => new GameObject("Tally").AddComponent<Tally>();

        protected static T Find<T>(Component root, string path) where T : Component => root.transform.Find(path).GetComponent<T>();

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
            BootWith(() => UnityEngine.Object.FindObjectOfType<SlideOnArrangement>().InteractionText.rectTransform.anchoredPosition = new Vector2(0f, 30f));
            PlayerRig.Floor();
            PlayerRig.Build(Vector3.zero);
            var door = new GameObject("Door");
            var open = Action<SetGameObjectActiveStateAction>(("_overrideGameObject", door), ("_setToActiveState", false));
            var lever = Box("Lever", new Vector3(0f, 1f, 1.5f), go =>
            {
                Add<Interactable>(go, ("_interactionLabel", "Pull"), ("_actions", Acts(open)));
                go.AddComponent<AllowAmbientAnimationInteractableModifier>();
            });
            Run(0.3f);
            var text = Prompt("SlideOn/Text");
            Assert.True(GameManager.INTERACTION_UI.IsShowing);
            Assert.Equal("Pull", text.text);
            Assert.Equal(new Vector2(0f, 30f), text.rectTransform.anchoredPosition);
            Assert.True(lever.GetComponent<Interactable>().AllowAmbientAnimation);

            Press();
            Assert.False(door.activeSelf);

            lever.transform.position = new Vector3(5f, 1f, 5f);
            Run(0.3f);
            Assert.False(GameManager.INTERACTION_UI.IsShowing);
            Assert.Equal("", text.text);
            Assert.Equal(new Vector2(-100f, 30f), text.rectTransform.anchoredPosition);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void ASphereCastFindsInteractablesWhoseArgsPickTheirPromptHandler()
        {
            Boot();
            PlayerRig.Floor();
            var rig = PlayerRig.Build(Vector3.zero, false);
            var player = rig.Player.gameObject;
            UnityEngine.Object.DestroyImmediate(player.GetComponent<RayCastInteractor>());
            var sphere = Add<SphereCastInteractor>(player, ("_castOrigin", player.transform.Find("Eye")), ("_maxCastDistance", 2f));
            UnityHost.SetField(player.GetComponent<Players.PlayerMotor>(), "_interactor", (Interactor)sphere);
            Action<SetActivePlayerAndCamera>(("_playerAndCam", (Players.BasePlayerAndCameraSingleton)rig)).DoAction();
            Action<SetInteractColorAction>(("_uiColor", Color.red)).DoAction();
            var sign = Box("Sign", new Vector3(0.8f, 1f, 1.5f), go => Add<WordWriteOnAlignmentArgs>(Add<Interactable>(go, ("_interactionLabel", "Read the sign")).gameObject, ("_alignment", TextAlignmentOptions.Right)));
            var cup = Box("Cup", new Vector3(9f, 1f, 9f), go => Add<WordFadeOnAlignmentArgs>(Add<Interactable>(go, ("_interactionLabel", "Take")).gameObject));
            Frames(3);
            var words = Prompt("WordWrite/Text");
            Assert.Same(sign.GetComponent<Interactable>(), sphere.ActiveInteractable);
            Assert.Contains("<alpha=#00>sign</color>", words.text);
            Run(0.5f);
            Assert.Equal("Read the sign", words.text);
            Assert.Equal(TextAlignmentOptions.Right, words.alignment);
            Assert.Equal(Color.red, words.color);
            Assert.Equal("", Prompt("SlideOn/Text").text);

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
        }

        [Fact]
        public void AMultiPromptInteractableStepsThroughItsPromptsAndRestartsWhenLeft()
        {
            Boot();
            PlayerRig.Floor();
            var player = PlayerRig.Build(Vector3.zero).Player.transform;
            Tally knocked = Count(), opened = Count();
            var step = new MultiPromptInteractable.OnPromptActions { PromptIndex = 1, OnPromptAction = knocked };
            var door = Box("Door", new Vector3(0f, 1f, 0f), go => Add<InTriggerMultiPromptInteractable>(go, ("_promptStrings", new[] { "Knock", "Knock again", "Open" }),
                ("_promptActions", new[] { step }), ("_actions", Acts(opened))), true);
            var text = Prompt("SlideOn/Text");
            Run(0.5f);
            Assert.Equal("Knock", text.text);
            Press();
            Run(0.5f);
            Assert.Equal("Knock again", text.text);
            Assert.Equal(1, knocked.Runs);

            player.position = new Vector3(5f, 0f, 0f);
            Run(0.5f);
            Assert.Equal("", text.text);
            player.position = Vector3.zero;
            Run(0.5f);
            Assert.Equal("Knock", text.text);

            Press();
            Press();
            Assert.Equal(0, opened.Runs);
            Press();
            Assert.Equal(1, opened.Runs);
            Assert.Equal(2, knocked.Runs);
            Assert.False(door.activeSelf);
            Run(0.5f);
            Assert.Equal("", text.text);
            Assert.Null(player.GetComponent<Interactor>().ActiveInteractable);
        }

        [Fact]
        public void AOneShotInteractableRunsOnceAndLeaves()
        {
            Boot();
            PlayerRig.Floor();
            var interactor = PlayerRig.Build(Vector3.zero).Player.GetComponent<Interactor>();
            var used = Count();
            var cup = Box("Cup", new Vector3(0f, 1f, 1.5f), go => Add<OneShotInteractable>(go, ("_interactionLabel", "Drink"), ("_actions", Acts(used))));
            Run(0.3f);
            Press();
            Assert.False(cup.activeSelf);
            cup.SetActive(true);
            Run(0.3f);
            Assert.Null(interactor.ActiveInteractable);
            Assert.Equal("", cup.GetComponent<Interactable>().InteractionLabel);
            Press();
            Assert.Equal(1, used.Runs);
        }
    }
}
