/*
 * Turns a typed terminal line into a command call. The line is split on spaces and the first word
 * goes through the alias table. The matching command then runs with the whole token array. Both
 * tables are captured once at construction. Every error goes only to onCommandComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.Utilities.DebugTerminal
{
    public class CommandParser
    {
        private Dictionary<string, string> _commandMappings;
        private Dictionary<string, Command> _commandDict;

        public CommandParser(ICommandMappingsProvider commandMappingsProvider)
        {
            Init(commandMappingsProvider);
        }

        private void Init(ICommandMappingsProvider commandMappingsProvider)
        {
            // Each property read builds a new dictionary in the base provider, so the parser holds
            // its own copies.
            _commandMappings = commandMappingsProvider.CommandMappings;
            _commandDict = commandMappingsProvider.CommandDictionary;
        }

        public void RegisterCommand(string commandName, Command command)
        {
            // A duplicate name is ignored: the first registration wins.
            if (!_commandDict.ContainsKey(commandName))
            {
                _commandDict.Add(commandName, command);
            }
        }

        public void ParseCommand(string commandLine, Action<string> output, Action<string> onCommandComplete)
        {
            // Splits on single spaces, so "p  hi" gives "p", "" and "hi"; empty tokens reach the
            // command.
            string[] argsArray = commandLine.Split(' ');
            // A blank or whitespace-only line reports "Empty Command" and runs nothing.
            if (string.IsNullOrWhiteSpace(commandLine))
            {
                ProcessError("Empty Command", onCommandComplete);
                return;
            }

            string commandKey = argsArray[0];
            //check mappings
            if (_commandMappings.ContainsKey(commandKey))
            {
                // Only one mapping step: a mapped value is not looked up again in the alias table.
                commandKey = _commandMappings[commandKey];
            }

            if (!_commandDict.ContainsKey(commandKey))
            {
                string errorString = string.Format("No Command Mapping Found for: {0}", commandKey);
                ProcessError(errorString, onCommandComplete);
                return;
            }

            // args[0] is still the word as typed (for example "p"), not the resolved command name.
            _commandDict[commandKey].ExecuteCommand(argsArray, output, onCommandComplete);
        }

        private void ProcessError(string errorMessage, Action<string> onCommandComplete)
        {
            onCommandComplete?.Invoke(errorMessage);
        }
    }
}
