/*
 * Runs a transition of the configured type and direction with its arguments. It passes the two
 * action lists named for the transition's begin and end, and null as the last argument.
 */
using UnityEngine;
using Norvonor.LPEngine.Sounds;
using Norvonor.LPEngine.Transitions;

namespace Norvonor.LPEngine.Actions
{
    public class DoTransitionAction : BaseAction
    {
        [SerializeField]
        private TransitionManager.TransitionTypes _transitionType;
        [SerializeField]
        private bool _isTransitionOut;
        [SerializeField]
        private BaseTransitionArgs _baseTransitionArgs;

        [SerializeField]
        private BaseAction[] _onTransitionBegin;
        [SerializeField]
        private BaseAction[] _onTransitionEnd;

        public override void DoAction()
        {
            GameManager.TransitionManager.RunTransition(_transitionType, _baseTransitionArgs,
                _isTransitionOut, _onTransitionBegin,
                _onTransitionEnd, null);
        }
    }
}
