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
                _onStateProcessed = value;
                if (_mostRecentState != null)
                {
                    _onStateProcessed?.Invoke(_mostRecentState);
                }
            }
        }
        protected PlayerStateObj _mostRecentState;

        public override PlayerStateObj ProcessState(PlayerStateObj inState)
        {
            var obj =  inState;
            _onStateProcessed?.Invoke(obj);
            _mostRecentState = inState;
            return obj;
        }
    }
}
