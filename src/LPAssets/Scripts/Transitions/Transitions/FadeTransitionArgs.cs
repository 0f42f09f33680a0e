using UnityEngine;

namespace Norvonor.LPEngine.Transitions
{
    /// <summary>
    /// Fade settings: colour defaults to black, duration to 1 second, and the pre and post delays
    /// to 0. Type reports Fade, so the manager routes these args to the fade transition.
    /// </summary>
    public class FadeTransitionArgs : BaseTransitionArgs
    {
        [SerializeField]
        Color FadeColor = Color.black;

        public override Color Color
        {
            get => FadeColor;
            set => FadeColor = value;
        }

        [SerializeField]
        float _duration = 1f;
        [SerializeField]
        float _predelay;
        [SerializeField]
        float _postDelay;

        /// <summary>
        /// Seconds waited before the fade starts and after it ends.
        /// </summary>
        public float PreDelay => _predelay;
        public float PostDelay => _postDelay;

        public override float Duration => _duration;

        public override TransitionManager.TransitionTypes Type => TransitionManager.TransitionTypes.Fade;
    }
}
