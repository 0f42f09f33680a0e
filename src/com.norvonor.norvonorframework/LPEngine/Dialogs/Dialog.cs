/*
 * Steps through a dialog's lines, one per GetNextLine call; after the last line it returns a line
 * marked isDialogOver and rewinds.
 */
namespace Norvonor.LPEngine.Dialogs
{
    public class Dialog : IDialog
    {
        private Line[] _lines;
        private int _index = -1;

        public string SceneKey { get; set; }
        public string Character { get; set; }

        public Dialog(Line[] lines)
        {
            _lines = lines;
        }

        public Line GetNextLine()
        {
            _index += 1;
            if (_index >= _lines.Length)
            {
                _index = -1;
                return new Line() { isDialogOver = true };
            }

            return _lines[_index];
        }

        public void OnDialogClose()
        {
            _index = -1;
        }
    }
}
