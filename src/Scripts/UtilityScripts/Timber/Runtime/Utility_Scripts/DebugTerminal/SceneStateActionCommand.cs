/*
 * Debug terminal command whose sub-commands set, list and status act on
 * SceneStateManager.Instance. args[1] chooses the sub-command, and later arguments feed it. Normal
 * text goes to the output callback, while the completion callback receives an error message or an
 * empty string. Each path calls completion exactly once.
 */
using Norvonor.LPEngine.SceneState;
using System;
using System.Collections.Generic;
using System.Text;

namespace Norvonor.Utilities.DebugTerminal
{
    public class SceneStateActionCommand : Command
    {
        /// <summary>
        /// The callbacks are kept so helper methods can report, and the next ExecuteCommand call
        /// replaces them.
        /// </summary>
        private Action<string> _output;
        private Action<string> _onCommandCompleted;
        public override void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted)
        {
            _output = output;
            _onCommandCompleted = onCommandCompleted;
            // For example, args ["ssa"] has length 1 and ends here with the usage message.
            if (args.Length <= 1) //the command was called without an argument
            {
                string errMsg = "No Commands Provided! Try 'set' 'list' 'status'";
                onCommandCompleted?.Invoke(errMsg);
                return;
            }

            string subCommand = args[1];
            ProcessSubCommand(subCommand, args);
        }

        private void ProcessSubCommand(string subCommand, string[] fullArgs)
        {
            switch (subCommand)
            {
                case "set":
                    ProcessSet(fullArgs);
                    break;
                case "list":
                    ProcessList();
                    break;
                case "status":
                    ProcessStatus();
                    break;
                default:
                    _onCommandCompleted?.Invoke($"Unknown Command: {subCommand}! Try 'set' 'list' 'status'");
                    return;
            }
        }

        private void ProcessSet(string[] fullargs)
        {
            string type = "string";
            string variableName = "";
            string value = "";

            // A name and a value are required: "ssa set hp 10" (4 args) proceeds, and "ssa set hp"
            // (3 args) fails.
            if (fullargs.Length <= 3)
            {
                string errMsg = "Make sure your set operation is formatted: \nssa set variableName value {type}";
                _onCommandCompleted?.Invoke(errMsg);
                return;
            }

            variableName = fullargs[2];
            value = fullargs[3];

            // The optional fifth argument sets the type, which defaults to string.
            if (fullargs.Length > 4)
            {
                type = fullargs[4];
            }

            DoSet(variableName, value, type);
        }

        private void DoSet(string variableName, string value, string type)
        {
            string errMsg = "";
            string startMsg = "";
            // Each type accepts a long name or a short flag. bool.TryParse accepts "true" or
            // "false" in any case, and a failed parse leaves the variable unchanged.
            switch (type)
            {
                case "-s":
                case "string":
                    SceneStateManager.Instance.SetValue(variableName, value);
                    startMsg = $"Set: {variableName} to {value}";
                    break;
                case "-i":
                case "int":
                    int intValue;
                    if (Int32.TryParse(value, out intValue))
                    {
                        SceneStateManager.Instance.SetValue(variableName, intValue);
                        startMsg = $"Set: {variableName} to {intValue}";
                    }
                    else
                    {
                        errMsg = $"value: {value} is not an int!";
                    }

                    break;
                case "-b":
                case "bool":
                    bool boolVal;
                    if (bool.TryParse(value, out boolVal))
                    {
                        SceneStateManager.Instance.SetValue(variableName, boolVal);
                        startMsg = $"Set: {variableName} to {boolVal}";
                    }
                    else
                    {
                        errMsg = $"value: {value} is not a bool!";
                    }

                    break;
                default:
                    errMsg = "Valid 'set' types are 'string' 'int' 'bool'";
                    break;
            }

            // Output is sent even on failure, as an empty string. Completion gets an empty string
            // on success.
            _output?.Invoke(startMsg);
            _onCommandCompleted?.Invoke(errMsg);
        }

        private void ProcessList()
        {
            List<string> states = SceneStateManager.Instance.GetActionsList();
            StringBuilder builder = new StringBuilder();
            // For example, ["a","b","c"] gives "a - b - c", with no separator after the last
            // entry.
            for (int i = 0; i < states.Count; i++)
            {
                if (i != 0)
                {
                    builder.Append(" ");
                }

                builder.Append(states[i]);
                if (i != states.Count - 1)
                {
                    builder.Append(" -");
                }
            }

            _output?.Invoke(builder.ToString());
            _onCommandCompleted?.Invoke("");
        }

        private void ProcessStatus()
        {
            List<string> states = SceneStateManager.Instance.GetActionsList();
            StringBuilder builder = new StringBuilder();
            foreach (string state in states)
            {
                string status;
                // States without a status are left out, and each status gets its own line.
                if (SceneStateManager.Instance.GetStatus(state, out status))
                {
                    builder.AppendLine(status);
                }
            }

            _output?.Invoke(builder.ToString());
            _onCommandCompleted?.Invoke("");
        }

        public override string HelpText()
        {
            return "Commands: \nset variableName value type \nlist \nstatus";
        }
    }
}
