/*
 * Action that asks a view context to exit, then runs an optional follow-up action from the exit
 * callback.
 */
using Norvonor.LPEngine.MVC;
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class CloseContextAction : BaseAction
    {
        [SerializeField]
        private BaseViewContext _context;

        [SerializeField]
        private BaseAction _onContectExited;

        public override void DoAction()
        {
            if(_context != null)
                _context.ExitContext(OnContextExit);
        }

        /// <summary>
        /// Passed to ExitContext as the callback, so the follow-up runs only when the context
        /// invokes it.
        /// </summary>
        private void OnContextExit()
        {
            if (_onContectExited != null) { _onContectExited.DoAction(); }
        }
    }
}
