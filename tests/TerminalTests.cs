/*
 * Builds a terminal view under a canvas and drives it with simulated keys and submitted lines.
 * Back quote toggles the terminal. While it is open, keyboard axes read zero. Each command answers
 * into the output text before the echoed "> " line of the input. Input is lowercased before it is
 * echoed. It also checks noclip movement, keyed actions run by name, and screenshot requests from
 * two buttons.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.SceneState;
using Norvonor.LPEngine.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class TerminalTests : World
    {
        /// <summary>
        /// These three fields are set by BuildTerminal and read by Type and the assertions.
        /// </summary>
        private GameObject _root;
        private TextMeshProUGUI _output;
        private TMP_InputField _input;

        [Fact]
        public void BackQuoteOpensTheTerminalSilencesInputAndCommandsAnswer()
        {
            Boot();
            BuildTerminal();
            // The axis is held at 1 throughout, so the reads below show only the terminal's effect
            // on input.
            UnityHost.SetAxis("Horizontal_Keyboard", 1f);
            Assert.False(_root.activeSelf);

            ToggleTerminal();
            Assert.True(_root.activeSelf);
            Assert.Equal(0f, GameManager.INPUT.GetHorizontal());
            Type("Print Hello World");
            Type("p again");
            Type("version");
            Type("help");
            // Print repeats its text lowercased, and p does the same. Help lists each command with
            // a "--" description.
            Assert.StartsWith("hello world \n> print hello world\nagain \n> p again\nVersion: IGF_0.0.2\n> version\nprint -- ", _output.text);
            foreach (var command in new[] { "help -- ", "version -- ", "ssa -- ", "noclip -- ", "do -- " })
            {
                Assert.Contains(command, _output.text);
            }

            ToggleTerminal();
            Assert.False(_root.activeSelf);
            Assert.Equal(1f, GameManager.INPUT.GetHorizontal());
            // Once closed, the field no longer accepts submitted lines.
            Assert.False(UnityHost.SubmitInput(_input, "version"));
        }

        [Fact]
        public void UnknownCommandsAndEmptyLinesAreReportedAndTheFieldKeepsTheFocus()
        {
            Boot();
            BuildTerminal();
            ToggleTerminal();
            Type("fly");
            Type("");
            Type("do");
            Type("ssa");
            // Unknown commands, empty lines, and do or ssa without arguments each get their own
            // message.
            Assert.Equal("No Command Mapping Found for: fly\n> fly\nEmpty Command\n> \n"
                + "No Commands Provided! Try 'list' to see available actions\n> do\nNo Commands Provided! Try 'set' 'list' 'status'\n> ssa\n",
                _output.text);
        }

        [Fact]
        public void SsaSetsEachValueTypeAndListsTheSceneStates()
        {
            Boot();
            BuildTerminal();
            Spawn("Door", go => Add<BoolSceneStateActionParameter>(go, ("_setKeyTo", "door_open")));
            Spawn("Name", go => Add<StringSceneStateActionParameter>(go, ("_setKeyTo", "name")));
            ToggleTerminal();
            // The form is ssa set, key, value, then an optional type. With no type the value is
            // stored as a lowercased string, and -i stores an int.
            Type("ssa set door_open True bool");
            Type("ssa set name Bob");
            Type("ssa set visits 3 -i");
            Type("ssa set visits three int");
            Type("ssa set visits 3 float");
            Type("ssa set visits");
            Assert.True(SceneStateManager.Instance.GetValue<bool>("door_open"));
            Assert.Equal("bob", SceneStateManager.Instance.GetValue<string>("name"));
            Assert.Equal(3, SceneStateManager.Instance.GetValue<int>("visits"));
            // A non-numeric int, an unsupported type and a missing value each report an error and
            // leave visits at 3.
            Assert.Contains("Set: visits to 3\n> ssa set visits 3 -i\nvalue: three is not an int!\n> ssa set visits three int\n"
                + "Valid 'set' types are 'string' 'int' 'bool'\n> ssa set visits 3 float\nMake sure your set operation is formatted", _output.text);
            Type("ssa list");
            Type("ssa status");
            // List prints the keys of the action parameters in the scene, and status prints each
            // key with its current value.
            Assert.EndsWith("door_open - name\n> ssa list\ndoor_open - True\nname - bob\n\n> ssa status\n", _output.text);
        }

        [Fact]
        public void NoClipFliesWithItsKeysUntilToggledOff()
        {
            Boot();
            BuildTerminal();
            var onEnable = Spawn("Marker", go => { });
            onEnable.SetActive(false);
            var noClip = Spawn("NoClip", go =>
            {
                var camera = new GameObject("Camera");
                camera.transform.SetParent(go.transform, false);
                camera.SetActive(false);
                var controller = Add<NoClipController>(go, ("_camera", camera.transform),
                    ("_onEnableAction", Add<SetGameObjectActiveStateAction>(go, ("_overrideGameObject", onEnable), ("_setToActiveState", true))));
                // The controller starts disabled. The noclip command turns it on, and its enable
                // action shows the marker.
                controller.enabled = false;
            }).GetComponent<NoClipController>();
            ToggleTerminal();
            Type("noclip");
            Assert.True(noClip.IsActive);
            Assert.True(onEnable.activeSelf);
            Type("version");

            UnityHost.SetAxis("Vertical_Keyboard", 1f);
            UnityHost.Step();
            // While the terminal is open the held axis moves nothing.
            Assert.Equal(Vector3.zero, noClip.transform.position);
            ToggleTerminal();
            Run(1f);
            UnityHost.PressKey(KeyCode.Space);
            UnityHost.PressKey(KeyCode.LeftShift);
            Run(1f);
            UnityHost.ReleaseKey(KeyCode.Space);
            Assert.InRange(noClip.transform.position.z, 24f, 26.5f);
            // Forward travel covers both seconds, and upward travel covers the second one with
            // space and shift held. The ranges allow for frame timing.
            Assert.InRange(noClip.transform.position.y, 10.5f, 12f);

            ToggleTerminal();
            Type("noclip");
            var stopped = noClip.transform.position;
            ToggleTerminal();
            Run(0.5f);
            Assert.False(noClip.enabled);
            // A second noclip turns it off, and it stays where it stopped.
            Assert.Equal(stopped, noClip.transform.position);
        }

        [Fact]
        public void DoListsKeyedActionsAndRunsTheOneNamed()
        {
            Boot();
            BuildTerminal();
            var lamp = Spawn("Lamp", go => { });
            lamp.SetActive(false);
            Spawn("Actions", go =>
            {
                Add<KeyedAction>(go, ("_key", "lamp"), ("_actions", new BaseAction[]
                {
                    Add<SetGameObjectActiveStateAction>(go, ("_overrideGameObject", lamp), ("_setToActiveState", true))
                }));
            });
            Spawn("Other", go => Add<KeyedAction>(go, ("_key", "bell"), ("_actions", new BaseAction[0])));
            ToggleTerminal();
            Type("do list");
            Assert.False(lamp.activeSelf);
            Type("do Lamp");
            Assert.True(lamp.activeSelf);
            Type("do gong");
            // Do list names every key. Do matches keys in any case. An unknown key is only echoed.
            Assert.Equal("do list - lamp - bell\n> do list\ndo lamp - ACTION FOUND\n> do lamp\ndo gong\n> do gong\n", _output.text);
        }

        [Fact]
        public void ScreenshotButtonsAskForACapture()
        {
            Boot();
            Spawn("Screenshots", go => Add<ScreenShotUtility>(go, ("_fileName", "shot"), ("_appendTime", false)));
            UnityHost.PressButton("Screenshot_Keyboard");
            Frames(3);
            UnityHost.ReleaseButton("Screenshot_Keyboard");
            UnityHost.PressButton("Screenshot_Controller");
            UnityHost.Step();
            // Holding the keyboard button for three frames requests one capture, and the
            // controller button requests one more.
            Assert.Equal(new[] { "Assets/Screenshots/shot.png", "Assets/Screenshots/shot.png" }, UnityHost.ScreenshotRequests);
        }

        private void Type(string line) => Assert.True(UnityHost.SubmitInput(_input, line));

        /// <summary>
        /// The key goes down for one step and up for the next, so each call makes exactly one
        /// toggle.
        /// </summary>
        private static void ToggleTerminal()
        {
            UnityHost.PressKey(KeyCode.BackQuote);
            UnityHost.Step();
            UnityHost.ReleaseKey(KeyCode.BackQuote);
            UnityHost.Step();
        }

        private void BuildTerminal()
        {
            Spawn("Terminal", go =>
            {
                _root = new GameObject("TerminalRoot", typeof(RectTransform));
                _root.transform.SetParent(go.transform, false);
                _output = new GameObject("Output", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                _output.transform.SetParent(_root.transform, false);
                _input = new GameObject("Input", typeof(RectTransform)).AddComponent<TMP_InputField>();
                _input.transform.SetParent(_root.transform, false);
                // The root is handed to the view, which keeps it inactive until the first toggle.
                Add<TerminalView>(go, ("_terminalRoot", _root), ("_scrollbar", _root.AddComponent<Scrollbar>()), ("_outputText", _output), ("_inputField", _input));
            }, new GameObject("Canvas", typeof(RectTransform)).transform);
        }
    }
}
