/*
 * A transition with no visuals: there are no default args, setup and clearing do nothing, and the
 * coroutine ends at once. TransitionManager uses it as its fallback.
 */
using System.Collections;

namespace Norvonor.LPEngine.Transitions
{
    public class InstantTransition : BaseTransition
    {
        public override BaseTransitionArgs DefaultArgs => null;

        public override TransitionManager.TransitionTypes GetTransitionType() => TransitionManager.TransitionTypes.Instant;

        public override void SetUp(BaseTransitionArgs args = null){}

        protected override IEnumerator C_DoTransition(bool transitionOut)
        {
            yield break;
        }

        public override void ClearTransition(){}
    }
}
