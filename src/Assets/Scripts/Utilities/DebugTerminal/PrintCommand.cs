/*
 * Echoes the tokens after the command word back through output.
 */
using System;
using System.Text;

namespace Norvonor.Utilities.DebugTerminal
{
    public class PrintCommand : Command
    {
        public override void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted)
        {
            StringBuilder builder = new StringBuilder();
            // Starts at 1 to skip the command word, and each token gets a trailing space. "p hi
            // there" outputs "hi there " with the space; with no arguments it outputs an empty
            // string.
            for (int i = 1; i < args.Length; i++)
            {
                builder.Append(args[i]);
                builder.Append(" ");
            }
            output?.Invoke(builder.ToString());
            onCommandCompleted?.Invoke("");
        }

        public override string HelpText()
        {
            return "Use the 'print' command, or 'p' for short, followed by a message to have the terminal output that message!";
        }
    }
}
