/*
 * Receiver of parsed dialog actions that set a special portrait or name label by key.
 */
namespace Norvonor.LPEngine.Dialogs
{
    public interface IDialogActionReceiver
    {
        void SetSpecialPortraitAction(string portraitKey);
        void SetSpecialNameLabelAction(string labelKey);
    }
}
