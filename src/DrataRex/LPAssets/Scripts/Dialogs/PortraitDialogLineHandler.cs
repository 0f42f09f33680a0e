/*
 * Shows dialog lines one at a time, with a name, a portrait sprite and text that types on, and
 * applies the portrait and label overrides sent by dialog actions. Awake initialises the portrait
 * provider and hides every keyed alternate. DisplayLine stores the line and starts a coroutine
 * that types the text until it is finished or interact is pressed. HideLine uses the stored line
 * to clear the box once the dialog is over. The shown override portrait and label are tracked so
 * that the next override, a line hide or the end of the dialog can switch them off.
 */
using System.Collections;
using Norvonor.LPEngine.Transitions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Dialogs
{
    public class PortraitDialogLineHandler : BaseDialogLineHandler
    {
        
        [SerializeField] private Image _portraitImage;
        [SerializeField] private TextMeshProUGUI _nameText;


        /// <summary>
        /// Seconds-based speed passed to the text writer, scaled by the shared static
        /// TextSpeedModifier when each line starts.
        /// </summary>
        [SerializeField] private float _textSpeed = 0.1f;
        public float TextSpeed => _textSpeed;

        [SerializeField] private PortraitProviderObject _portraitProviderObject;
         
        [SerializeField] private KeyedGameObject[] _altTextLabels;

        [SerializeField] private KeyedGameObject[] _altPortraits;

        /// <summary>
        /// The keyed alternates currently shown, or null, so each can be hidden again later.
        /// </summary>
        private GameObject _activeKeyedPortrait;
        private GameObject _activeKeyedLabel;
        
        protected override void Awake()
        {
            base.Awake();
            // Must run before any GetSprite call, since the provider's lookup dictionary is built
            // there.
            _portraitProviderObject.Init();
            
            foreach (var portrait in _altPortraits)
            {
                portrait.gameObject.SetActive(false);
            }
            
            foreach (var label in _altTextLabels)
            {
                label.gameObject.SetActive(false);
            }
        }

        public override void SetSpecialPortraitAction(string portraitKey)
        {

            // The previous override is hidden first. If several entries share a key, every match
            // is activated but only the last is remembered.
            if (_activeKeyedPortrait != null)
            {
                _activeKeyedPortrait.SetActive(false);
            }
            
            bool foundOverride = false;
            if (!string.IsNullOrEmpty(portraitKey))
            {
                foreach (var portrait in _altPortraits)
                {
                    if (portrait.Key == portraitKey)
                    {
                        _activeKeyedPortrait = portrait.gameObject;
                        _activeKeyedPortrait.SetActive(true);
                        foundOverride = true;
                    }
                }
            }
            
            // A matched key hides the default portrait image. An empty or unmatched key shows the
            // default image again, for example after "angry" was in use.
            _portraitImage.gameObject.SetActive(!foundOverride);

            base.SetSpecialPortraitAction(portraitKey);
            
        }
        
        public override void SetSpecialNameLabelAction(string labelKey)
        {
            // "clear" hides every alternate label, but _activeKeyedLabel still refers to the
            // object that was last shown.
            if (labelKey == "clear")
            {
                foreach (var label in _altTextLabels)
                {
                    label.gameObject.SetActive(false);
                }
                return;
            }

            if (_activeKeyedLabel != null)
            {
                _activeKeyedLabel.SetActive(false);
            }
            
            // Unlike portrait overrides, label overrides do not hide the regular name text.
            if (!string.IsNullOrEmpty(labelKey))
            {
                foreach (var label in _altTextLabels)
                {
                    if (label.Key == labelKey)
                    {
                        _activeKeyedLabel = label.gameObject;
                        _activeKeyedLabel.SetActive(true);
                    }
                }
            }
            
            base.SetSpecialNameLabelAction(labelKey);
        }

        /// <summary>
        /// Resets both overrides and makes the name text visible again, so the next dialog starts
        /// with default visuals.
        /// </summary>
        public override void OnDialogOver()
        {
            if (_activeKeyedLabel != null)
            {
                _activeKeyedLabel.SetActive(false);
                _activeKeyedLabel = null;
            }

            if (_activeKeyedPortrait != null)
            {
                _activeKeyedPortrait.SetActive(false);
                _activeKeyedPortrait = null;
            }

            _nameText.gameObject.SetActive(true);

        }

        Line _currentLine;
        public override Coroutine DisplayLine(Line line)
        {
            // Kept so HideLine can check whether this was the last line.
            _currentLine = line;
            return StartCoroutine(C_DisplayLine(line));
        }

        public override Coroutine HideLine()
        {
            return StartCoroutine(C_HideLine(_currentLine));
        }

        IEnumerator C_DisplayLine(Line line)
        {
            // The name is shown upper-case, while the portrait lookup lower-cases it.
            _nameText.text = line.character.ToUpper();
            if (_portraitProviderObject.GetSprite(line.character, out Sprite characterSprite))
            {
                _portraitImage.gameObject.SetActive(true);
                _portraitImage.sprite = characterSprite;   
            }
            else
            {
                _portraitImage.gameObject.SetActive(false);
            }

            // Only the first colon splits the line: "Bob: Hi: there" shows " Hi: there" with its
            // leading space, and a line with no colon is shown whole.
            var splitLines = line.line.Split(new[] { ':' }, 2);
            var displayLine = splitLines.Length > 1 ? splitLines[1] : splitLines[0];
            
            var writeOn = new TextWriteOnUtility(displayLine, _textSpeed * TextSpeedModifier);
            while (true)
            {
                // Once WriteOn returns true the loop ends without writing displayString, and the
                // final string below fills the box.
                if (writeOn.WriteOn(out string displayString))
                {
                    break;
                }
                
                DialogText.text = displayString;
                // Pressing interact skips the typing and jumps to the full text.
                if (GameManager.INPUT.GetInteractDown())
                {
                    break;
                }

                yield return null;
            }

            DialogText.text = writeOn.GetFinalString();
            // The coroutine, and any caller yielding on it, ends three frames after the full text
            // appears.
            yield return null;
            yield return null;
            yield return null;
        }

        IEnumerator C_HideLine(Line line)
        {
            // Only the final line clears the text, the name and the portrait.
            if (line.isDialogOver)
            {
                DialogText.text = "";
                _nameText.text = "";
                _portraitImage.gameObject.SetActive(false);
            }
            
            // The keyed portrait is reset after every line, so a portrait override lasts for one
            // line, while a label override lasts until it is changed or the dialog ends.
            if (_activeKeyedPortrait != null)
            {
                _activeKeyedPortrait.SetActive(false);
                _activeKeyedPortrait = null;
            }

            yield break;
        }
    }
}
