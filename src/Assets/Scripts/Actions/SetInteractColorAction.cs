/*
 * Action that sets the interaction UI's color through GameManager.INTERACTION_UI.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class SetInteractColorAction : BaseAction
    {
        [SerializeField]
        private Color _uiColor;

        public override void DoAction()
        {
            GameManager.INTERACTION_UI.SetColor(_uiColor);
        }
    }
}
