/*
 * Enters the assigned view context when the action runs, and does nothing if no context is
 * assigned.
 */
using Norvonor.LPEngine.Actions;
using UnityEngine;

namespace Norvonor.LPEngine.MVC
{
    public class EnterContextAction : BaseAction
    {
        [SerializeField]
        BaseViewContext _context;

        public override void DoAction()
        {
            if (_context != null)
            {
                _context.EnterContext();
            }
        }
    }
}
