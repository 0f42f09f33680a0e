/*
 * Prints BuildData.VERSION through the output callback and completes with an empty string, meaning
 * no error.
 */
using Norvonor.LPEngine.Builds;
using System;
using UnityEngine;

namespace Norvonor.Utilities.DebugTerminal
{
    public class VersionCommand : Command
    {
        public override void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted)
        {
            string versionText = $"Version: {BuildData.VERSION}";
            output?.Invoke(versionText);

            onCommandCompleted?.Invoke("");
        }

        public override string HelpText()
        {
            return "Prints the VERSION stored in the'Norvonor.LPEngine.Builds.BuildData' class.";
        }
    }
}
