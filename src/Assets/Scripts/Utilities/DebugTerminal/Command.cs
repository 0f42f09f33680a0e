/*
 * Base for terminal commands: each receives the split input line plus output and completion
 * callbacks, and supplies help text.
 */
using System;

namespace Norvonor.Utilities.DebugTerminal
{
    public abstract class Command
    {
        public abstract void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted);

        public abstract string HelpText();
    }
}
