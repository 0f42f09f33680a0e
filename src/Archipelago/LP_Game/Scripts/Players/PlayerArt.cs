/*
 * Final art stage of the player state pipeline: it hands each processed state to subscribers,
 * remembers it, and returns it unchanged.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class PlayerArt : BasePlayerArt
    {
        private System.Action<PlayerStateObj> _onStateProcessed;
        public System.Action<PlayerStateObj> OnStateProcessed
        {
            get => _onStateProcessed;
            set
            {
                var previous = _onStateProcessed;
                _onStateProcessed = value;
                // Remove leaves only the newly added handlers; e.g. old A and new A+B gives B,
                // which alone gets the latest state, so earlier subscribers are not called twice.
                var added = System.Delegate.Remove(value, previous) as System.Action<PlayerStateObj>;
                if (_mostRecentState != null && (previous == null || added != value))
                {
                    added?.Invoke(_mostRecentState);
                }
            }
        }
        protected PlayerStateObj _mostRecentState;

        public override PlayerStateObj ProcessState(PlayerStateObj inState)
        {
            _onStateProcessed?.Invoke(inState);
            _mostRecentState = inState;
            return inState;
        }
    }
}
