using UnityEngine;
using UnityEngine.UI;

namespace Norvonor.LPEngine.Actions.Triggers
{
    /// <summary>
    /// Runs an action when the Button on the same GameObject is clicked, registering its listener
    /// in Start.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class OnButtonClickAction : MonoBehaviour
    {
        [SerializeField]
        private BaseAction _onButtonClickedAction;

        private Button _button;

        private void Start()
        {
            _button = GetComponent<Button>();
            // RequireComponent normally provides the Button; if it is still missing, this
            // component removes itself instead of listening.
            if (_button == null)
            {
                Destroy(this);
                return;
            }

            _button.onClick.AddListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            _onButtonClickedAction.DoAction();
        }
    }
}
