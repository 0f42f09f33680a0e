/*
 * Tests dialog parsing and display in a booted scene world. BootDialogs runs during boot and
 * replaces the loader's text with TEXT or given text. It also installs portraits for two
 * characters, keyed alternate portraits and labels, and one voice clip. Shown finds a component
 * under the dialog manager's line handler, Finish presses interact until the dialog closes, and
 * Talk runs an action and returns its first complete line. The tests cover line-by-line display,
 * the parser's rules, how display actions choose a key and transition, and a plain manager fed by
 * a MonoDialog.
 */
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
        /// <summary>
        /// Block headers take character and key or the short forms c and k, and ~ ends a block. The
        /// [k=visit-2] block has no character but is still found under "nona". Brace tags such as
        /// {label chief} and {portrait happy} become line actions and are not shown as text.
        /// </summary>
        private const string TEXT = "[character=Nona;key=greet]\nNona: Hello there. {label chief}\n{portrait happy} How are you?\nLean Teen: Fine. {label boss}\n~\n"
            + "[c=Nona;k=bye]\nNona: Bye: see you.\n~\n[k=visit-2]\nNona: Again?\n";

        /// <summary>
        /// These are the keyed objects handed to the handler at boot, kept so the tests can check
        /// which ones it turns on.
        /// </summary>
        private static GameObject _happy, _boss, _chief;

        /// <summary>Boots with dialog text, portraits, special portrait and label, and a voice for Nona.</summary>
        private static void BootDialogs(string text = TEXT) => BootWith(() =>
        {
            UnityHost.SetField(Get(Object.FindObjectOfType<DialogLoader>(), "_textAssetCollection"), "_textAssets", new[] { UnityHost.CreateTextAsset("dialogs", text) });
            var handler = Object.FindObjectOfType<PortraitDialogLineHandler>();
            ((PortraitProviderObject)Get(handler, "_portraitProviderObject")).AllPortraits = new[] { "Nona", "meanteen4" }
                .Select(n => new PortraitProvider { CharacterName = n, PortraitSprite = UnityHost.MakeSprite(n, 8, 8) }).ToArray();
            UnityHost.SetField(handler, "_altPortraits", new[] { Add<KeyedGameObject>(_happy = new GameObject("Happy"), ("_key", "happy")) });
            UnityHost.SetField(handler, "_altTextLabels", new[] { Add<KeyedGameObject>(_boss = new GameObject("Boss"), ("_key", "boss")), Add<KeyedGameObject>(_chief = new GameObject("Chief"), ("_key", "chief")) });
            var voice = new DialogSoundPlayer.DialogSoundTuple();
            UnityHost.SetField(voice, "_key", "Nona");
            UnityHost.SetField(voice, "_clip", UnityHost.MakeAudioClip("nona", 5f));
            UnityHost.SetField(Object.FindObjectOfType<DialogSoundPlayer>(), "_allDialogSounds", new[] { voice });
        });

        private static T Shown<T>(string path = "DialogText") => Find<T>(Get(GameManager.DIALOG, "_lineHandler"), path);

        /// <summary>Presses interact until the dialog ends (a press during the typewriter only completes the line).</summary>
        private static void Finish()
        {
            // Presses are capped at 10, two frames apart, so a dialog that never ends cannot hang
            // the test. The last 0.5 s lets the closing finish.
            for (var i = 0; i < 10 && GameManager.DIALOG.IsInDialog; i++)
            {
                Press();
                Frames(2);
            }
            Run(0.5f);
        }

        private static string Talk(BaseAction action)
        {
            action.DoAction();
            // After 0.5 s of opening, one press completes the typewriter, so the text read is the
            // whole first line.
            Run(0.5f);
            Press();
            var line = Shown<TextMeshProUGUI>().text;
            Finish();
            return line;
        }

        [Fact]
        public void AnInteractableRunsAKeyedDialogLineByLine()
        {
            BootDialogs();
            Rig();
            var over = Count();
            var talk = Action<DisplayDialogFromKeyAction>(("_character", "nona"), ("_sceneKey", "greet"), ("_onDialogOverActions", Acts(over)));
            Box("Nona", new Vector3(0f, 1f, 1.5f), go => Add<Interactable>(go, ("_actions", Acts(talk))));
            var voice = Sounds.BaseSoundManager.Instance.GetOneShotAudioSource(Sounds.BaseSoundManager.OneShotAudioType.UI);
            TextMeshProUGUI line = Shown<TextMeshProUGUI>(), name = Shown<TextMeshProUGUI>("Name");
            var portrait = Shown<Image>("Portrait");
            Run(0.3f);
            Press();
            Run(0.7f);
            // After opening, the game is paused, the voice clip is playing, and the chief label
            // from the first line is shown.
            Assert.True(GameManager.PAUSE.IsPaused() && voice.isPlaying && _chief.activeSelf);
            Assert.Equal(("NONA", "Nona"), (name.text, portrait.sprite.name));
            // During the typewriter, the revealed part is followed by an <alpha=#00> tag that
            // hides the rest of the line.
            Assert.Matches(@"^ H\w*<alpha=#00>\w", line.text);
            Press();
            // A press completes the line. The "Nona:" prefix is stripped and a hidden trailing
            // comma remains.
            Assert.Equal(" Hello there.<alpha=#00>,</color>", line.text);
            Run(0.5f);
            Press();
            Run(0.1f);
            // {portrait happy} turns on the alternate portrait. The name stays NONA because that
            // line has no speaker prefix.
            Assert.Equal(("NONA", true), (name.text, _happy.activeSelf));
            Press();
            Frames(4);
            Press();
            // A new speaker changes the upper-case name and the portrait. It also hides the happy
            // portrait and swaps the chief label for boss.
            Assert.Equal(("LEAN TEEN", "meanteen4", false, true, false), (name.text, portrait.sprite.name, _happy.activeSelf, _boss.activeSelf, _chief.activeSelf));
            Assert.Equal(0, over.Runs);
            Press();
            Frames(4);
            Press();
            Frames(3);
            // Reaching ~ ends the dialog: the over actions run exactly once, the pause is lifted
            // and the label is hidden.
            Assert.Equal((1, false, false, false), (over.Runs, GameManager.DIALOG.IsInDialog, GameManager.PAUSE.IsPaused(), _boss.activeSelf));
            Assert.Empty(UnityHost.LoggedExceptions);
        }

        [Fact]
        public void DialogTextFollowsItsRulesAndDialogsRewind()
        {
            // This text tests trimmed header values, blank and whitespace-only lines, a tag alone
            // on its line, a speaker with no space after the colon, a duplicate character and key
            // pair, and a block with no character.
            BootDialogs("[c= Nona ;k=Rules]\nNona: One {tc red}\n\n   \r\nTwo\n{label boss}\nGlen:Three\n~\n[character=nona;key=rules]\nOther\n~\n[k=solo]\nAlone");
            var library = (DialogLibrary)Get(GameManager.DIALOG, "_library");
            var dialog = library.GetDialog("nona", "rules");
            var lines = Enumerable.Range(0, 5).Select(_ => dialog.GetNextLine()).ToArray();
            // Traced: "Nona: One {tc red}" keeps its prefix and turns the tag into an action. The
            // blank and whitespace lines are dropped. "{label boss}" alone gives an empty line
            // carrying that action. "Glen:Three" switches the speaker. The fifth read is the end
            // marker, with no character. Lines without a prefix keep the last speaker.
            Assert.Equal(new[] { "Nona: One", "Two", "", "Glen:Three", "" }, lines.Select(l => l.line));
            Assert.Equal(new[] { "Nona", "Nona", "Nona", "Glen", "" }, lines.Select(l => l.character));
            Assert.Equal(("tc red", "label boss", true), (lines[0].actions.Single(), lines[2].actions.Single(), lines[4].isDialogOver));
            // Reading past the end starts again at the first line, and OnDialogClose also rewinds
            // to it.
            Assert.Equal("Nona: One", dialog.GetNextLine().line);
            dialog.OnDialogClose();
            Assert.Equal("Nona: One", dialog.GetNextLine().line);
            Assert.Equal("Alone", library.GetDialog("nona", "solo").GetNextLine().line);
            // Headers are stored trimmed and in lower case, and the first "rules" block wins over
            // the duplicate. Lookup does not fold case, so "Nona" finds nothing.
            Assert.Null(library.GetDialog("Nona", "rules"));
        }

        [Fact]
        public void DisplayActionsPickTheirKeyAndTransitions()
        {
            BootDialogs();
            // With visits at 2, the followup action shows "bye" the first time and the followup
            // key afterwards. The scene-state action joins "visit" with the value 2 to reach
            // visit-2.
            SceneStateManager.Instance.SetValue("visits", 2);
            var followup = Action<DisplayDialogFromKeyWithFollowup>(("_character", "nona"), ("_sceneKey", "bye"), ("_followUpKey", "visit-2"));
            Assert.Equal(" Bye: see you.<alpha=#00>,</color>", Talk(followup));
            Assert.Equal(" Again?<alpha=#00>,</color>", Talk(followup));
            Assert.Equal(" Again?<alpha=#00>,</color>", Talk(Action<DisplayDialogFromKeyWithSceneStateAction>(("_character", "nona"), ("_sceneKey", "visit"), ("_sceneStateKey", "visits"))));

            // A 1.5 s transition-out override delays the dialog manager's pause: it is not set at
            // 1 s but is set by 1.7 s.
            var slow = Add<FadeTransitionArgs>(new GameObject("Slow"), ("_duration", 1.5f));
            Action<DisplayDialogFromKeyWithOverrideTransitions>(("_character", "nona"), ("_sceneKey", "bye"), ("_transitionOut", slow)).DoAction();
            Run(1f);
            Assert.False(GameManager.PAUSE.IsPaused("dialogManager"));
            Run(0.7f);
            Assert.True(GameManager.PAUSE.IsPaused("dialogManager"));
            Finish();
            // An OverrideDialogTransitionProvider in the scene gives a plain display action the
            // same slow transition. At 1 s the dialog is running but the manager has not yet
            // paused.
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
                // The game manager's dialog manager is swapped for a plain DialogManager with a
                // SimpleDialogLineHandler on one root. It reuses the booted loader.
                UnityHost.SetField(Object.FindObjectOfType<GameManager>(), "_dialogManager", Add<DialogManager>(new GameObject("PlainDialogs"),
                    ("_dialogRoot", root), ("_lineHandler", handler), ("_dialogLoader", Object.FindObjectOfType<DialogLoader>())));
            });
            var over = Count();
            var lines = Add<MonoDialog>(new GameObject("Lines"), ("_lines", new[] { "Nona: Hi", "Bye" }));
            Action<DisplayDialogAction>(("MonoDialog", lines), ("_onDialogOverActions", Acts(over))).DoAction();
            var text = ((GameObject)Get(GameManager.DIALOG, "_dialogRoot")).GetComponent<TextMeshProUGUI>();
            // An interact press made while another pause lock is held does not advance the dialog,
            // and neither does Space. Only the later interact presses move from "Nona: Hi" to
            // "Bye" and then to the end.
            GameManager.GAME.SetPause(true, null, "PAUSE_MENU_LOCK");
            Press();
            GameManager.GAME.SetPause(false, null, "PAUSE_MENU_LOCK");
            UnityHost.PressKey(KeyCode.Space);
            Run(0.5f);
            Assert.Equal("Nona: Hi", text.text);
            Press();
            Frames(2);
            Assert.Equal("Bye", text.text);
            Press();
            Frames(3);
            // After the last line, the over actions have run once, nothing is paused and the root
            // is hidden.
            Assert.Equal((1, false, false), (over.Runs, GameManager.PAUSE.IsPaused(), text.gameObject.activeSelf));
        }
    }
}
