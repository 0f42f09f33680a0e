/*
 * SimpleDialogLineHandler shows a line by setting DialogText at once and hides it by clearing the
 * text. Each step is a one-frame coroutine so DialogManager can yield on it. TextWriteOnUtility
 * reveals a string gradually for TextMeshPro by inserting an alpha tag at the reveal index, so the
 * characters after it render transparent. It advances one character per _speed seconds of frame
 * time and steps over rich-text tags in one go.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class SimpleDialogLineHandler : BaseDialogLineHandler
    {
        /// <summary>
        /// Stored so the coroutine started in DisplayLine can read the line.
        /// </summary>
        private Line _line = null;

        public override Coroutine DisplayLine(Line line)
        {
            _line = line;
            return StartCoroutine(C_DisplayLine());
        }

        public override Coroutine HideLine()
        {
            return StartCoroutine(C_HideLine());
        }

        #region Coroutines

        private IEnumerator C_DisplayLine()
        {
            DialogText.text = _line.line;
            yield return null;
        }

        private IEnumerator C_HideLine()
        {
            DialogText.text = "";
            yield return null;
        }

        #endregion Coroutines
    }
    
    public class TextWriteOnUtility
    {
        private string _originalText;
        /// <summary>
        /// Seconds per revealed character.
        /// </summary>
        private float _speed;
        private string _currentText;

        private int _index = 0;
        private float _timer = 0;
        private const string HIDE_PREFIX = "<alpha=#00>";
        private const string HIDE_SUFFIX = "</color>";

        public TextWriteOnUtility(string originalText, float speed)
        {
            _originalText = originalText;
            _speed = speed;
            _timer = 0;
            _index = 0;
            _currentText = GetRevealedString(_index, _originalText);
        }

        /// <returns> returns if the write on has completed </returns>
        public bool WriteOn(out string updatedString)
        {
            // A speed of zero or less shows the whole text at once and reports completion.
            if (_speed <= 0)
            {
                updatedString = _originalText;
                return true;
            }

            if (_index >= _originalText.Length)
            {
                updatedString = _originalText;
                return true;
            }

            // Time builds up across frames, so a long frame reveals several characters. For
            // example, with speed 0.05 and deltaTime 0.12, two characters advance and 0.02 carries
            // over.
            _timer += Time.deltaTime;

            while (_timer >= _speed && _index < _originalText.Length)
            {
                // For "a<b>c", reaching index 1 moves _index to 4, just past '>', so the tag is
                // never split by the hide marker.
                if (_originalText[_index] == '<')
                {
                    // pick up from the end of the next tag
                    do
                    {
                        _index += 1;
                    } while (_originalText[_index - 1] != '>' && _index < _originalText.Length);
                }

                _currentText = GetRevealedString(_index, _originalText);
                _index += 1;
                _timer -= _speed;
            }

            // A call that finishes the reveal still returns false. True comes on the next call.
            updatedString = _currentText;
            return false;
        }

        public string GetFinalString()
        {
            return GetRevealedString(_originalText.Length, _originalText);
        }

        private static string GetRevealedString(int index, string text)
        {
            // The hide tag goes in at index, so the first index characters stay visible and the
            // rest are transparent. GetFinalString passes the full length, so nothing is hidden.
            return string.Format("{0},{1}", text.Insert(index, HIDE_PREFIX), HIDE_SUFFIX);
        }
    }
}
