/*
 * Contract for turning dialog action strings into calls on an IDialogActionReceiver.
 */
namespace Norvonor.LPEngine.Dialogs
{
    public interface IDialogActionParser
    {
        void ParseActions(string[] actions, IDialogActionReceiver receiver);
    }
}
