/*
 * Exposes two string-keyed dictionaries, one of string values and one of Command objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Norvonor.Utilities.DebugTerminal
{
    public interface ICommandMappingsProvider
    {
        public Dictionary<string, string> CommandMappings { get; }
        public Dictionary<string, Command> CommandDictionary { get;}
    }

}
