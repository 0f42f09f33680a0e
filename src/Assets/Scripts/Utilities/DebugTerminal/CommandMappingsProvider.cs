/*
 * Builds the debug terminal's alias table and command table. Both properties call the builder
 * methods on every read, so each read returns new dictionaries and new command instances.
 * Subclasses add entries by overriding the virtual builders.
 */
using System.Collections.Generic;
using Norvonor.Utilities.DebugTerminal;

public class BaseCommandMappingsProvider : ICommandMappingsProvider
{
    public Dictionary<string, string> CommandMappings => GetCommandMappings();
    public Dictionary<string, Command> CommandDictionary => GetCommandDictionary();

    protected virtual Dictionary<string, string> GetCommandMappings()
    {
        Dictionary<string, string> commandMappings = new Dictionary<string, string>();

        // Alias values must match keys of the command dictionary; the parser resolves one alias
        // step.
        commandMappings.Add("p", "print");

        return commandMappings;
    }

    protected virtual Dictionary<string, Command> GetCommandDictionary()
    {
        Dictionary<string, Command> commandDictionary = new Dictionary<string, Command>();

        //add base commands
        commandDictionary.Add("print", new PrintCommand());
        // HelpCommand reads CommandDictionary again from this provider when it runs. Its list
        // therefore comes from a fresh build and leaves out commands added later through
        // CommandParser.RegisterCommand.
        commandDictionary.Add("help", new HelpCommand(this));
        commandDictionary.Add("version", new VersionCommand());
        commandDictionary.Add("ssa", new SceneStateActionCommand());
        commandDictionary.Add("noclip", new NoClipCommand());
        commandDictionary.Add("do", new DoActionCommand());

        return commandDictionary;
    }
}
