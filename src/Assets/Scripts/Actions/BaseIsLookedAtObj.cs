/*
 * Base for objects that react when a looking actor's ray starts or stops resting on them.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public abstract class BaseIsLookedAtObj : MonoBehaviour
    {
        public abstract void OnIsLookedAt();
        public abstract void OnIsLookedAway();
        public abstract float MaxDistance { get; }
    }
}
