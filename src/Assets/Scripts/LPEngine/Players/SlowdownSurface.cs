/*
 * Data holder for a surface that slows the player; it exposes a speed modifier and a footstep
 * speed modifier for other components to read.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Players
{
    public class SlowdownSurface : MonoBehaviour
    {
        [SerializeField] private float _slowdownModifier       = .5f;
        [SerializeField] private float _footstepSpeedModifier = 2f;

        public float SlowdownModifier       => _slowdownModifier;
        public float FootstepSpeedModifier => _footstepSpeedModifier;
    }
}
