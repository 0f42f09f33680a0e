using Norvonor.LPEngine.Dialogs;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Options;
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Tutorials;
using Norvonor.LPEngine.UI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class TutorialTests : HeldWorld
    {
        private static GameObject Prompt(string key, string style = "Keyboard")
            => ((GameObject)Get(GameManager.TUTORIAL, "_tutorialRoot")).transform.Find(key + "/" + style).gameObject;

        private static bool Shown(string key, string style = "Keyboard")
            => Prompt(key, style).activeInHierarchy && ((RectTransform)Prompt(key, style).transform).anchoredPosition == Vector2.zero;

        private static void Show(string key) => Make<ShowTutorialAction>(("_tutorialKey", key)).DoAction();

        private static void Tap(string axis, float value)
        {
            UnityHost.SetAxis(axis, value);
            UnityHost.Step();
            UnityHost.SetAxis(axis, 0f);
            UnityHost.Step();
        }

        private static void Press(string button)
        {
            UnityHost.PressButton(button);
            UnityHost.Step();
            UnityHost.ReleaseButton(button);
        }

        [Fact]
        public void ShownTutorialsCompleteOnTheirMovesAndTheOneQueuedLastFollows()
        {
            Boot();
            UnityHost.SetField(Prompt("turning_camera").GetComponentInParent<TurningCameraPcTutorialView>(), "_completionRequirements", 2);
            Show("movement");
            Show("quick_turn");
            Show("turning_camera");
            Run(1.1f);
            Assert.True(Shown("movement"));
            Assert.False(Prompt("movement", "Controller").activeSelf);

            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            Run(1.1f);
            UnityHost.SetAxis("Vertical_Keyboard", 0f);
            Run(0.6f);
            Assert.False(Prompt("movement").activeSelf);
            Run(1f);
            Assert.False(Prompt("quick_turn").activeSelf);
            Assert.True(Shown("turning_camera"));
            Tap("Horizontal_Keyboard", 1f);
            Assert.True(Shown("turning_camera"));
            Tap("Horizontal_Keyboard", -1f);
            Run(0.6f);
            Assert.False(Prompt("turning_camera").activeSelf);
        }

        [Fact]
        public void ThePromptFollowsTheInputStyle()
        {
            Boot();
            Show("movement");
            Run(1.1f);
            var pad = UnityHost.ConnectGamepad();
            UnityHost.PressGamepadButton(pad.buttonSouth);
            UnityHost.Step();
            UnityHost.ReleaseGamepadButton(pad.buttonSouth);
            Run(0.6f);
            Assert.False(Prompt("movement").activeSelf);
            Run(1.1f);
            Assert.True(Shown("movement", "Controller"));
        }

        [Fact]
        public void ClearingHidesTheActiveAndQueuedOnesAndTheOptionTurnsTutorialsOff()
        {
            Boot();
            Show("movement");
            Show("turning_camera");
            Run(1.1f);
            Make<ClearTutorialAction>().DoAction();
            Run(2f);
            Assert.False(Prompt("movement").activeSelf || Prompt("turning_camera").activeSelf);
            Show("movement");
            Run(1.1f);
            Assert.True(Shown("movement"));

            Option(OptionsManager.OptionKey.Tutorials, 0f);
            Show("turning_camera");
            Run(1.1f);
            Assert.False(Prompt("turning_camera").activeInHierarchy);
        }

        [Fact]
        public void QuickTurnAndInteractionTutorialsWaitForTheirMoves()
        {
            Boot();
            PlayerRig.Floor();
            PlayerRig.Build(new Vector3(0f, 1f, 0f));
            Show("quick_turn");
            Run(1.1f);
            Assert.True(Shown("quick_turn"));
            Tap("Horizontal_Keyboard", 1f);
            Tap("Horizontal_Keyboard", 1f);
            Run(0.6f);
            Assert.False(Prompt("quick_turn").activeSelf);

            Show("interaction");
            Run(1.1f);
            Assert.False(Prompt("interaction").activeSelf);
            var sign = GameObject.CreatePrimitive(PrimitiveType.Cube);
            var eye = GameManager.PLAYER.Player.transform.Find("Eye");
            sign.transform.position = eye.position + eye.forward * 1.5f;
            Add<Interactable>(sign, ("_actions", new Actions.BaseAction[] { Add<DisplayDialogAction>(sign, ("MonoDialog", Add<MonoDialog>(sign, ("_lines", new[] { "Sign: Hello." })))) }));
            Run(1.5f);
            Assert.True(Shown("interaction"));
            Press("Interact_Keyboard");
            Run(0.6f);
            Assert.True(GameManager.DIALOG.IsInDialog);
            Assert.False(Prompt("interaction").activeSelf);
        }

        [Fact]
        public void AmbientAnimationTutorialsWithoutThePlayersAnimationShowNothingAndCartwheelLetsTheNextFollow()
        {
            Boot();
            Show("cartwheel");
            Show("drink_beer");
            Show("movement");
            Run(2f);
            Assert.True(Shown("movement"));
            Make<ClearTutorialAction>().DoAction();
            Show("birdwatching");
            Run(1.1f);
            Assert.False(Prompt("birdwatching").activeSelf || Prompt("cartwheel").activeSelf);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Theory]
        [InlineData("cartwheel")]
        [InlineData("drink_beer")]
        [InlineData("birdwatching")]
        public void AmbientAnimationTutorialsCompleteWhenTheAnimationPlays(string key)
        {
            Boot();
            PlayerRig.Floor();
            PlayerRig.Build<PlayerMotor>(new Vector3(0f, 1f, 0f), setup: player =>
            {
                var art = player.transform.Find("Art").gameObject;
                var animation = Add<WithAmbientPlayerAnimationController>(art.AddComponent(key switch
                {
                    "cartwheel" => typeof(CartwheelAmbientPlayerAnimationController),
                    "drink_beer" => typeof(LayerWeightAmbientPlayerAnimationController),
                    _ => typeof(BirdwatchingAmbientAnimationController)
                }).gameObject, ("_interactor", player.GetComponent<Interactor>()), ("_animator", art.AddComponent<Animator>()), ("_artController", art.GetComponent<PlayerArt>()));
                if (key == "birdwatching")
                {
                    UnityHost.SetField(animation, "_eyeLineTarget", art.transform);
                    UnityHost.SetField(animation, "_birdwatchingController", Add<BirdwatchingController>(art, ("_controllerRoot", new GameObject("View")),
                        ("_raycaster", Add<BirdwatchingRaycaster>(art, ("_rayCastOrigin", art.transform))), ("_birdwatchingAnimator", art.GetComponent<Animator>()),
                        ("_infoRoot", new GameObject("Info")), ("_promptText", art.AddComponent<TextMeshProUGUI>()), ("_turnAxis", art.transform), ("_tiltAxis", art.transform),
                        ("_promptShowAndHideElement", Add<SlideOnRect>(art, ("_slideOnRoot", new GameObject("Prompt")), ("_slideOnRect", (RectTransform)new GameObject("Rect", typeof(RectTransform)).transform)))));
                }
            });
            Show(key);
            Run(3.3f);
            Assert.True(Shown(key));
            Press("Interact_Keyboard");
            Run(0.6f);
            Assert.False(Prompt(key).activeSelf);
            Run(1f);
            Assert.Empty(UnityHost.LoggedExceptions);
        }
    }
}
