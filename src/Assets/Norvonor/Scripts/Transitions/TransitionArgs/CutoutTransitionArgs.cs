/*
 * Holds the settings for the cutout transition: sprite, colour, timing, easing curve, maximum size
 * and target screen position, with Color and Duration exposed through the base argument type.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Norvonor.LPEngine.Transitions
{
    public class CutoutTransitionArgs : BaseTransitionArgs
    {
        /// <summary>
        /// Not serialized, so only a subclass overriding ScreenPosTarget can change the target.
        /// </summary>
        private Vector2 _screenPosTarget = new Vector2(0.5f, 0.5f);
        public virtual Vector2 ScreenPosTarget => _screenPosTarget;

        public Sprite Sprite;

        /// <summary>
        /// FormerlySerializedAs lets values saved under the public field names Color and Duration
        /// load into these private fields.
        /// </summary>
        [FormerlySerializedAs("Color")]
        [SerializeField] private Color _color = new Color(0, 0, 0, 1);
        public override Color Color { get { return _color; } set { _color = value; } }
        [FormerlySerializedAs("Duration")]
        [SerializeField] private float _duration = 1;
        public override float Duration => _duration;
        public float PreDelay;
        public float PostDelay;

        public AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
        public float MaxSize = 2500;

        public override TransitionManager.TransitionTypes Type => TransitionManager.TransitionTypes.Cutout;
    }
}
