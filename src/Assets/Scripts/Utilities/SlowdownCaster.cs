/*
 * Each frame casts a ray forward from the cast origin. A hit collider with the surface tag and a
 * SlowdownSurface passes that surface's modifier, times this caster's own multiplier, to the
 * slowdown target, and its pace to the footsteps player. Anything else resets both to 1. The last
 * hit collider is cached, so a hit that hasn't changed keeps the earlier values and skips the
 * work.
 */
using Norvonor.LPEngine.Players;
using Norvonor.LPEngine.Sounds.Footsteps;
using UnityEngine;

public class SlowdownCaster : MonoBehaviour
{
    [SerializeField]
    private float _slowdownMod = 1.0f;

    [SerializeField]
    private string _surfaceTag = "SlowdownSurface";

    [SerializeField]
    private MonoBehaviour _iSlowdownable;

    [SerializeField]
    private Transform _castOrigin;

    [SerializeField]
    private float _castLength;

    [SerializeField]
    private FootstepsPlayer _footstepsPlayer;

    private ISlowdownable _slowdownable;
    private Collider _cachedCollider;

    private void Start()
    {
        if (_iSlowdownable == null)
        {
            // Without a target the component disables itself, so Update never runs.
            enabled = false;
        }
        else
        {
            // Looks up an ISlowdownable on the referenced behaviour's GameObject.
            _slowdownable = _iSlowdownable.GetComponent<ISlowdownable>();
        }

        if (_castOrigin == null)
        {
            // Defaults the ray start and direction to this object.
            _castOrigin = transform;
        }
    }

    private void Update()
    {
        Vector3 castOrigin = _castOrigin.position;
        Vector3 castDirection = _castOrigin.forward;

        if (Physics.Raycast(castOrigin, castDirection, out RaycastHit h, _castLength))
        {
            //attempt to avoid histeresis
            if (_cachedCollider == h.collider)
            {
                return;
            }

            // Cached before the tag check. A new untagged collider therefore falls through to the
            // reset once, then returns early on the frames after.
            _cachedCollider = h.collider;
            if (h.collider.CompareTag(_surfaceTag))
            {
                SlowdownSurface hitSurface = h.collider.GetComponent<SlowdownSurface>();
                if (hitSurface != null)
                {
                    float slowdownMod = hitSurface.SlowdownModifier;
                    // Example: a surface modifier of 0.5 and a _slowdownMod of 0.8 pass 0.4.
                    _slowdownable.SetSlowdownModifier(slowdownMod * _slowdownMod);

                    //check footstep
                    if (_footstepsPlayer != null)
                    {
                        float footstepSpeedModifier = hitSurface.FootstepSpeedModifier;
                        _footstepsPlayer.SetStepPaceModifier(footstepSpeedModifier);
                    }

                    //we had a hit, return early
                    return;
                }
            }
        }
        else
        {
            // A miss clears the cache so the same collider is applied again when hit later; every
            // frame with a miss also reaches the reset.
            _cachedCollider = null;
        }

        //fallback
        if (_footstepsPlayer != null)
        {
            _footstepsPlayer.SetStepPaceModifier(1f);
        }
        _slowdownable.SetSlowdownModifier(1f);
    }
}
