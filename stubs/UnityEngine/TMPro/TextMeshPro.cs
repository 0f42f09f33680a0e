// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): TextMesh Pro's UI text and input field, as
// plain state; typing into the field is the host's part (UnityHost.SubmitInput).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public class TextMeshProUGUI : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TextAlignmentOptions m_textAlignment;

        public string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }

        public TextAlignmentOptions alignment
        {
            get => m_textAlignment;
            set => m_textAlignment = value;
        }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();

        private bool _focused;

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }

        public SubmitEvent onSubmit
        {
            get => m_OnSubmit;
            set => m_OnSubmit = value;
        }

        /// <summary>Gives the field the keyboard focus, when it is active and interactable.</summary>
        public void ActivateInputField()
        {
            if (isActiveAndEnabled && interactable)
            {
                _focused = true;
            }
        }

        internal override void OnSelected() => ActivateInputField();

        internal override void OnDeselected() => _focused = false;

        private void OnDisable() => _focused = false;

        // Enter on a focused field: the text is the line, the field lets the focus go, then onSubmit runs.
        internal bool Submit(string line)
        {
            if (!_focused || !isActiveAndEnabled || !interactable)
            {
                return false;
            }
            text = line;
            _focused = false;
            m_OnSubmit.Invoke(text);
            return true;
        }
    }
}
