/*
 * One dialog step: its display text, the speaking character, any action tokens, and a flag marking
 * the end of the dialog.
 */
namespace Norvonor.LPEngine.Dialogs
{
    public class Line
    {
        public bool isDialogOver;
        public string[] actions;
        public string line = "";
        public string character = "";
    }
}
