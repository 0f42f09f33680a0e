/*
 * Contract for a dialog that hands out its next Line on request and is told when it closes.
 */
namespace Norvonor.LPEngine.Dialogs
{
    public interface IDialog
    {
        Line GetNextLine();
        void OnDialogClose();
    }
}
