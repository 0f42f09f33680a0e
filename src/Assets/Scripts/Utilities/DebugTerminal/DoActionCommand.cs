/*
 * Terminal command "do <key>": runs every KeyedAction in the scene whose Key equals the argument,
 * and "do list" outputs each key found. The callbacks are kept in fields so DoSubCommand can
 * report after ExecuteCommand hands off.
 */
using System;
using System.Text;
using Norvonor.Utilities.DebugTerminal;
using UnityEngine;

public class DoActionCommand : Command
{
    public override void ExecuteCommand(string[] args, Action<string> output, Action<string> onCommandCompleted)
    {
        _output = output;
        _onCommandCompleted = onCommandCompleted;

        string subCommand;
        // args[0] is the command word and args[1] the action key; later tokens are ignored.
        if (args.Length > 1)
        {
            subCommand = args[1];
        }
        else
        {
            string errorOutput = "No Commands Provided! Try 'list' to see available actions";
            onCommandCompleted?.Invoke(errorOutput);
            return;
        }

        DoSubCommand(subCommand);
    }

    public override string HelpText()
    {
        return "Try 'list' to see available actions";
    }

    private void DoSubCommand(string subcommand)
    {
        StringBuilder resultsBuilder = new StringBuilder();
        resultsBuilder.AppendFormat("do {0}", subcommand);
        // The scene is searched again on every call.
        KeyedAction[] keyedActions = GameObject.FindObjectsOfType<KeyedAction>();
        bool hasFound = false;
        foreach (KeyedAction keyedAction in keyedActions)
        {
            string key = keyedAction.Key;
            // "list" is matched in any case, but keys match case-sensitively. An action keyed
            // exactly "list" is listed and also run. Example output: "do list - a - b".
            if (subcommand.ToLower() == "list")
            {
                resultsBuilder.AppendFormat(" - {0}", key);
            }
            if (key == subcommand)
            {
                hasFound = true;
                keyedAction.DoAction();
            }
        }

        // Appended once, however many actions matched.
        if (hasFound)
        {
            resultsBuilder.Append(" - ACTION FOUND");
        }

        _output?.Invoke(resultsBuilder.ToString());
        // Completes with an empty message even when nothing matched.
        _onCommandCompleted?.Invoke("");
    }

    private Action<string> _output;
    private Action<string> _onCommandCompleted;
}
