/*
 * A selectable whose interaction runs one assigned action.
 */
using UnityEngine;
using Norvonor.LPEngine.Actions;

namespace Norvonor.LPEngine.MVC
{
    public class DoActionViewSelectable : BaseViewSelectable
    {
        [SerializeField] private BaseAction _onInteract;

        public override bool OnInteract()
        {
            if (_onInteract != null)
            {
                _onInteract.DoAction();
                // True makes the context play the select sound and restart its input delay; with
                // no action assigned, the press stays silent.
                return true;
            }
            return false;
        }
    }
}
