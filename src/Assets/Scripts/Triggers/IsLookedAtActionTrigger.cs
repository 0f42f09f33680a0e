using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    /// <summary>
    /// Looked-at target that runs one action list when a looking actor starts looking at it within
    /// MaxDistance and another when the look ends.
    /// </summary>
    public class IsLookedAtActionTrigger : BaseIsLookedAtObj
    {
        /// <summary>
        /// IsLookingActor starts a look only when its hit distance, in world units along the ray,
        /// is below this value.
        /// </summary>
        [SerializeField]
        private float _maxDistance = 1f;
        public override float MaxDistance
        {
            get { return _maxDistance; }
        }

        [SerializeField]
        private BaseAction[] _lookedAtActions;

        [SerializeField]
        private BaseAction[] _lookedAwayActions;

        public override void OnIsLookedAt()
        {
            foreach (var action in _lookedAtActions)
            {
                action.DoAction();
            }
        }

        public override void OnIsLookedAway()
        {
            foreach (var action in _lookedAwayActions)
            {
                action.DoAction();
            }
        }
    }
}
