/*
 * In-game debug terminal toggled with the backquote key. Submitted text is lowercased, passed to
 * the command parser, and echoed to the log as a "> " line. Output and completion text from the
 * parser are also appended to the log, and every log update rewrites the output text and sets the
 * scrollbar. When the terminal is toggled, the input manager hub, if one is found, is given the
 * new state.
 */
using System;
using TMPro;
using Norvonor.Logging;
using Norvonor.LPEngine.Inputs;
using Norvonor.Utilities.DebugTerminal;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Utilities
{
    public class TerminalView : MonoBehaviour
    {
        [SerializeField] private GameObject _terminalRoot = null;

        [SerializeField] private Scrollbar _scrollbar = null;

        [SerializeField] private TextMeshProUGUI _outputText = null;
        [SerializeField] private TMP_InputField _inputField = null;

        private CommandParser _commandParser = null;
        private Log _log = null;

        private bool _isTerminalEnabled = false;

        void Awake()
        {
            // The log must exist before Init subscribes to its update event.
            _log = new Log();

            Init();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.BackQuote))
            {
                ToggleActive();
            }
        }

        private void Init()
        {
            _commandParser = new CommandParser(new BaseCommandMappingsProvider());

            // The terminal starts hidden, which matches _isTerminalEnabled starting false, so the
            // first backquote press opens it.
            _terminalRoot.SetActive(false);

            _log.OnLogUpdated += OnLogUpdated;

            _inputField.onSubmit.AddListener(OnInputSubmit);
        }

        private void ToggleActive()
        {
            _isTerminalEnabled = !_isTerminalEnabled;

            _terminalRoot.SetActive(_isTerminalEnabled);

            var inputManager = GameObject.FindObjectOfType<InputManagerHub>();
            if (inputManager != null)
            {
                inputManager.DisableAllInput(!_isTerminalEnabled);
            }

            if (_isTerminalEnabled)
            {
                _inputField.Select();
            }
        }

        private void OnInputSubmit(string inputText)
        {
            var lowerString = inputText.ToLower();
            // The command line is appended after the parser call, so any output the parser
            // produces during the call lands above its own command line in the log.
            _commandParser.ParseCommand(lowerString, CommandOutput, OnCommandComplete);

            PrintCommandLine(lowerString);
        }

        private void CommandOutput(string obj)
        {
            if (!string.IsNullOrEmpty(obj))
            {
                _log.AppendLine(obj);
            }
        }

        private void OnCommandComplete(string obj)
        {
            // Empty or null messages are skipped, so commands that report nothing add no blank
            // lines.
            if (!string.IsNullOrEmpty(obj))
            {
                _log.AppendLine(obj);
            }

            // The input field is refocused after each command, so the next command can be typed
            // without clicking.
            _inputField.ActivateInputField();
            _inputField.Select();
        }

        private void PrintCommandLine(string commandLine)
        {
            _log.AppendLine($"> {commandLine}");
        }

        private void OnLogUpdated(Log obj)
        {
            _outputText.text = obj.GetLog();
            _scrollbar.value = -.5f;
        }
    }
}
