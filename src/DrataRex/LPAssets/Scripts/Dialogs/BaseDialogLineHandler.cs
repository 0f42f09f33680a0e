using TMPro;
using Norvonor.LPEngine.Transitions;
using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Dialogs
{
    /// <summary>
    /// Base for components that show one dialog line at a time. It also receives dialog actions,
    /// and its action hooks do nothing unless a subclass overrides them.
    /// </summary>
    public abstract class BaseDialogLineHandler : MonoBehaviour, IDialogActionReceiver
    {
        [SerializeField] private TextMeshProUGUI _dialogText;
        [SerializeField] private Image _dialogBG;
        protected TextMeshProUGUI DialogText => _dialogText;
        protected Image DialogBG => _dialogBG;

        public abstract Coroutine DisplayLine(Line line);
        public abstract Coroutine HideLine();
        
        /// <summary>
        /// Static, so one value is shared by every handler. PortraitDialogLineHandler multiplies
        /// its own text speed by it.
        /// </summary>
        static float _textSpeedModifier = 1f;
        public static float TextSpeedModifier
        {
            get => _textSpeedModifier;
            set => _textSpeedModifier = value;
        }

        protected virtual void Awake()
        {
            
        }

        public virtual void OnDialogStart() { } //Called when dialog is first begin

        public virtual void OnDialogOver() { } //Called when dialog is complete
        public virtual void SetSpecialPortraitAction(string portraitKey) { } //Called when we want to set a specific portrait during our dialog
        public virtual void SetSpecialNameLabelAction(string labelKey) { }
    }
}
