using System.Linq;
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Dialogs;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Transitions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class DialogTests : SceneWorld
    {
        private const string TEXT = "[character=Nona;key=greet]\nNona: Hello there.\n{portrait happy} How are you?\nLean Teen: Fine. {label boss}\n~\n"
            + "[c=Nona;k=bye]\nNona: Bye.\n~\n[k=visit-2]\nNona: Again?\n";

        private static GameObject _happy, _boss;

        private static void BootDialogs(string text = TEXT) => BootWith(() =>
        {
            var loader = Object.FindObjectOfType<DialogLoader>();
            UnityHost.SetField(Get(loader, "_textAssetCollection"), "_textAssets", new[] { UnityHost.CreateTextAsset("dialogs", text) });
            var handler = Object.FindObjectOfType<PortraitDialogLineHandler>();
            ((PortraitProviderObject)Get(handler, "_portraitProviderObject")).AllPortraits = new[] { "Nona", "meanteen4" }
                .Select(n => new PortraitProvider { CharacterName = n, PortraitSprite = UnityHost.MakeSprite(n, 8, 8) }).ToArray();
            _happy = Add<KeyedGameObject>(new GameObject("Happy"), ("_key", "happy")).gameObject;
            _boss = Add<KeyedGameObject>(new GameObject("Boss"), ("_key", "boss")).gameObject;
            UnityHost.SetField(handler, "_altPortraits", new[] { _happy.GetComponent<KeyedGameObject>() });
            UnityHost.SetField(handler, "_altTextLabels", new[] { _boss.GetComponent<KeyedGameObject>() });
            var voice = new DialogSoundPlayer.DialogSoundTuple();
            UnityHost.SetField(voice, "_key", "Nona");
            UnityHost.SetField(voice, "_clip", UnityHost.MakeAudioClip("nona", 5f));
            UnityHost.SetField(Object.FindObjectOfType<DialogSoundPlayer>(), "_allDialogSounds", new[] { voice });
        });

        private static TextMeshProUGUI Line(string path = "DialogText") => Find<TextMeshProUGUI>((Component)Get(GameManager.DIALOG, "_lineHandler"), path);

        private static string Talk(BaseAction action)
        {
            action.DoAction();
            Run(0.5f);
            Press();
            var shown = Line().text;
            Finish();
            return shown;
        }

        private static void Finish()
        {
            for (var i = 0; i < 10 && GameManager.DIALOG.IsInDialog; i++)
            {
                Press();
                Frames(2);
            }
            Run(0.5f);
        }

        [Fact]
        public void AnInteractableRunsAKeyedDialogLineByLine()
        {
            BootDialogs();
            PlayerRig.Floor();
            PlayerRig.Build(Vector3.zero);
            var over = Count();
            var talk = Action<DisplayDialogFromKeyAction>(("_character", "nona"), ("_sceneKey", "greet"), ("_onDialogOverActions", Acts(over)));
            Box("Nona", new Vector3(0f, 1f, 1.5f), go => Add<Interactable>(go, ("_actions", Acts(talk))));
            var voice = Sounds.BaseSoundManager.Instance.GetOneShotAudioSource(Sounds.BaseSoundManager.OneShotAudioType.UI);
            var portrait = Find<Image>((Component)Get(GameManager.DIALOG, "_lineHandler"), "Portrait");
            Run(0.3f);
            Press();
            Run(0.7f);
            Assert.True(GameManager.PAUSE.IsPaused());
            Assert.Equal("NONA", Line("Name").text);
            Assert.Equal("Nona", portrait.sprite.name);
            Assert.True(voice.isPlaying);
            Assert.Matches(@"^ H\w*<alpha=#00>\w", Line().text);
            Press();
            Assert.Equal(" Hello there.<alpha=#00>,</color>", Line().text);
            Run(0.5f);
            Press();
            Run(0.1f);
            Assert.Equal("NONA", Line("Name").text);
            Assert.True(_happy.activeSelf);
            Press();
            Frames(4);
            Press();
            Assert.False(_happy.activeSelf);
            Assert.Equal("LEAN TEEN", Line("Name").text);
            Assert.Equal("meanteen4", portrait.sprite.name);
            Assert.True(_boss.activeSelf);
            Assert.Equal(0, over.Runs);
            Press();
            Frames(4);
            Press();
            Frames(3);
            Assert.Equal(1, over.Runs);
            Assert.False(GameManager.DIALOG.IsInDialog);
            Assert.False(GameManager.PAUSE.IsPaused());
            Assert.False(_boss.activeSelf);
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void DialogTextFollowsItsRulesAndDialogsRewind()
        {
            BootDialogs("[c= Nona ;k=Rules]\nNona: One {tc red}\n\n   \r\nTwo\n{label boss}\nGlen:Three\n~\n[character=nona;key=rules]\nOther\n~\n[k=solo]\nAlone");
            var library = (DialogLibrary)Get(GameManager.DIALOG, "_library");
            var dialog = library.GetDialog("nona", "rules");
            var lines = Enumerable.Range(0, 5).Select(_ => dialog.GetNextLine()).ToArray();
            Assert.Equal(new[] { "Nona: One", "Two", "", "Glen:Three", "" }, lines.Select(l => l.line));
            Assert.Equal(new[] { "Nona", "Nona", "Nona", "Glen", "" }, lines.Select(l => l.character));
            Assert.Equal(new[] { "tc red" }, lines[0].actions);
            Assert.Equal(new[] { "label boss" }, lines[2].actions);
            Assert.True(lines[4].isDialogOver);
            Assert.Equal("Nona: One", dialog.GetNextLine().line);
            dialog.OnDialogClose();
            Assert.Equal("Nona: One", dialog.GetNextLine().line);
            Assert.Equal("Alone", library.GetDialog("nona", "solo").GetNextLine().line);
            Assert.Null(library.GetDialog("Nona", "rules"));
        }

        [Fact]
        public void DisplayActionsPickTheirKeyAndTransitions()
        {
            BootDialogs();
            SceneStateManager.Instance.SetValue("visits", 2);
            var followup = Action<DisplayDialogFromKeyWithFollowup>(("_character", "nona"), ("_sceneKey", "bye"), ("_followUpKey", "visit-2"));
            Assert.Equal(" Bye.<alpha=#00>,</color>", Talk(followup));
            Assert.Equal(" Again?<alpha=#00>,</color>", Talk(followup));
            Assert.Equal(" Again?<alpha=#00>,</color>", Talk(Action<DisplayDialogFromKeyWithSceneStateAction>(("_character", "nona"), ("_sceneKey", "visit"), ("_sceneStateKey", "visits"))));

            var slow = Add<FadeTransitionArgs>(new GameObject("Slow"), ("_duration", 1.5f));
            Action<DisplayDialogFromKeyWithOverrideTransitions>(("_character", "nona"), ("_sceneKey", "bye"), ("_transitionOut", slow)).DoAction();
            Run(1f);
            Assert.False(GameManager.PAUSE.IsPaused("dialogManager"));
            Run(0.7f);
            Assert.True(GameManager.PAUSE.IsPaused("dialogManager"));
            Finish();
            Add<OverrideDialogTransitionProvider>(new GameObject("Provider"), ("_transitionOutArgs", slow));
            Action<DisplayDialogFromKeyAction>(("_character", "nona"), ("_sceneKey", "bye")).DoAction();
            Run(1f);
            Assert.False(GameManager.PAUSE.IsPaused("dialogManager"));
            Assert.True(GameManager.DIALOG.IsInDialog);
        }

        [Fact]
        public void APlainManagerAdvancesAMonoDialogOnlyOnInteractWithNoOtherLock()
        {
            BootWith(() =>
            {
                var root = new GameObject("PlainDialogRoot", typeof(RectTransform));
                var handler = Add<SimpleDialogLineHandler>(root, ("_dialogText", root.AddComponent<TextMeshProUGUI>()));
                var plain = Add<DialogManager>(new GameObject("PlainDialogs"), ("_dialogRoot", root), ("_lineHandler", handler),
                    ("_dialogLoader", Object.FindObjectOfType<DialogLoader>()));
                UnityHost.SetField(Object.FindObjectOfType<GameManager>(), "_dialogManager", plain);
            });
            var over = Count();
            var mono = Add<MonoDialog>(new GameObject("Lines"), ("_lines", new[] { "Nona: Hi", "Bye" }));
            Action<DisplayDialogAction>(("MonoDialog", mono), ("_onDialogOverActions", Acts(over))).DoAction();
            var text = ((GameObject)Get(GameManager.DIALOG, "_dialogRoot")).GetComponent<TextMeshProUGUI>();
            Run(0.5f);
            Assert.Equal("Nona: Hi", text.text);
            GameManager.GAME.SetPause(true, null, "PAUSE_MENU_LOCK");
            Press();
            Assert.Equal("Nona: Hi", text.text);
            GameManager.GAME.SetPause(false, null, "PAUSE_MENU_LOCK");
            UnityHost.PressKey(KeyCode.Space);
            Run(0.5f);
            Assert.Equal("Nona: Hi", text.text);
            Press();
            Frames(2);
            Assert.Equal("Bye", text.text);
            Press();
            Frames(3);
            Assert.Equal(1, over.Runs);
            Assert.False(GameManager.PAUSE.IsPaused());
            Assert.False(text.gameObject.activeSelf);
        }
    }
}
