/*
 * Base component for transition settings, so callers can pass any transition's arguments and read
 * its type, colour and duration.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Transitions
{
    public abstract class BaseTransitionArgs : MonoBehaviour
    {
        public bool PausePlayer;

        public abstract TransitionManager.TransitionTypes Type { get; }
        public abstract Color Color { get; set; }
        public abstract float Duration { get; }
    }
}
