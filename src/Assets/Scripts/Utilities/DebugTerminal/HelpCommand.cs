/*
 * Outputs one "name -- help text" line for each command in the provider's dictionary, then
 * completes with an empty message; arguments are ignored.
 */
using System;
using System.Collections.Generic;

namespace Norvonor.Utilities.DebugTerminal
{
    public class HelpCommand : Command
    {
        private ICommandMappingsProvider _mappings;

        public HelpCommand(ICommandMappingsProvider mappings)
        {
            _mappings = mappings;
        }

        public override void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted)
        {
            // With the base provider each access builds a new dictionary, so the check and the
            // loop read separate but equal tables.
            if (_mappings != null && _mappings.CommandDictionary != null)
            {
                foreach (KeyValuePair<string, Command> kvp in _mappings.CommandDictionary)
                {
                    string commandHelpString = string.Format("{0} -- {1}", kvp.Key, kvp.Value.HelpText());
                    output?.Invoke(commandHelpString);
                }
            }

            onCommandCompleted?.Invoke("");
        }

        public override string HelpText()
        {
            return "You can type help <command> for more information! (not really yet, tho)";
        }
    }
}
