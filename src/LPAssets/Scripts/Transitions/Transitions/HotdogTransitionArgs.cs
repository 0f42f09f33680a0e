using UnityEngine;
using UnityEngine.Serialization;

namespace Norvonor.LPEngine.Transitions
{
    /// <summary>
    /// Hotdog settings: duration defaults to 1 second, colour to opaque black, and the easing curve
    /// to linear from 0 to 1, plus a slide direction and pre and post delays in seconds.
    /// FormerlySerializedAs loads values saved under the field names "Duration" and "Color".
    /// </summary>
    public class HotdogTransitionArgs : BaseTransitionArgs
    {
        [FormerlySerializedAs("Duration"),SerializeField]
        float _duration = 1f;

        public override float Duration => _duration;

        [FormerlySerializedAs("Color"),SerializeField]
        Color _color = new Color(0f, 0f, 0f, 1f);

        public override Color Color
        {
            get => _color;
            set => _color = value;
        }


        public HotdogTransition.TransitionDirection Direction;

        public float PreDelay;
        public float PostDelay;

        public AnimationCurve Curve = AnimationCurve.Linear(0f,0f,1f,1f);

        public override TransitionManager.TransitionTypes Type => TransitionManager.TransitionTypes.Hotdog;
    }
}
