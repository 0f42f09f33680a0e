using UnityEngine;

namespace Norvonor.LPEngine.Transitions
{
    /// <summary>
    /// Cut settings: colour defaults to black and the duration is in seconds. Type reports Cut, so
    /// the manager routes these args to the cut transition.
    /// </summary>
    public class CutTransitionArgs : BaseTransitionArgs
    {
        [SerializeField]
        Color CutColor = Color.black;
        public float CutDuration;
        public override Color Color
        {
            get => CutColor;
            set => CutColor = value;
        }

        public override float Duration => CutDuration;

        public override TransitionManager.TransitionTypes Type => TransitionManager.TransitionTypes.Cut;
    }
}
