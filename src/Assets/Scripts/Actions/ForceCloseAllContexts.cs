/*
 * Action that closes every view context at once through the static
 * BaseViewContext.CloseAllContexts.
 */
using Norvonor.LPEngine.MVC;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class ForceCloseAllContexts : BaseAction
    {
        public override void DoAction()
        {
            BaseViewContext.CloseAllContexts();
        }
    }
}
