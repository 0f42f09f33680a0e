/*
 * A dialog whose lines are typed into the inspector. Each GetNextLine call returns the next line
 * with its speaker taken from the text before the first colon. Once past the end it returns a Line
 * flagged isDialogOver and resets the index so the dialog can play again, and OnDialogClose also
 * resets it. Actions are never set and stay null, so DialogManager does no action parsing for
 * these lines.
 */
using System.Text.RegularExpressions;
using Norvonor.LPEngine.SceneControllers;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Norvonor.LPEngine.Dialogs
{
    public class MonoDialog : MonoBehaviour, IDialog
    {
        [SerializeField] private string[] _lines;

        private const string CHARACTER_NAME_REGEX = "(.*?)[:]";

        private string _previousCharacterName = "";
        /// <summary>
        /// -1 means not started, so the first GetNextLine moves it to 0.
        /// </summary>
        private int _index = -1;
        
        public Line GetNextLine()
        {
            Line l = new Line();
            _index += 1;
            if (_index >= _lines.Length)
            {
                _index = -1;
                l.isDialogOver = true;
                return l;
            }
            string line = _lines[_index];

            string character = _previousCharacterName;
            Match characterMatch = new Regex(CHARACTER_NAME_REGEX).Match(line);
            if (characterMatch.Groups.Count > 1)
            {
                character = characterMatch.Groups[1].Value;
            }
            
            l.character = character;
            // The full line is used as the text, so a "Name:" prefix stays visible.
            l.line = _lines[_index];
            _previousCharacterName = character;
            return l;
        }

        public void OnDialogClose()
        {
            _index = -1;
        }
    }
}
