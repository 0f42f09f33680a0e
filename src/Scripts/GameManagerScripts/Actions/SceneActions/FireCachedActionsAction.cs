/*
 * Fires the actions cached in CachedActionTrigger through its static method.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class FireCachedActionsAction : BaseAction
    {
        public override void DoAction()
        {
            CachedActionTrigger.FireCachedActions();
        }
    }
}
