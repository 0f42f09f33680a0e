/*
 * A selectable that runs one action when selected and another when deselected, after the base
 * selection effect; it never handles interaction.
 */
using UnityEngine;
using Norvonor.LPEngine.Actions;

namespace Norvonor.LPEngine.MVC
{
    public class OnSelectDeselectActionsViewSelectable : BaseViewSelectable
    {
        [SerializeField] private BaseAction _onSelectAction;
        [SerializeField] private BaseAction _onDeselectAction;

        public override void OnSelect()
        {
            base.OnSelect();
            if (_onSelectAction != null)
            {
                _onSelectAction.DoAction();
            }
        }

        public override void OnDeselect()
        {
            // Awake in the base calls OnDeselect, so the deselect action also runs once on Awake.
            base.OnDeselect();
            if (_onDeselectAction != null)
            {
                _onDeselectAction.DoAction();
            }
        }

        public override bool OnInteract() => false;
    }
}
