/*
 * Each frame casts a ray from the cast origin, which is first turned toward the target if one is
 * set, and makes the interactable on the hit collider active. Work happens only when the hit
 * collider changes. _castInteractable remembers what the ray itself set, so a miss or a
 * non-interactable hit clears the active interactable only if the ray put it there. An
 * interactable set by other code is left alone.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class RayCastInteractor : Interactor
    {
        [SerializeField]
        private float _maxCastDistance = 1f;
        [SerializeField]
        private Transform _castOrigin;
        [SerializeField]
        private Transform _castTarget;
        [SerializeField]
        private int _castLayer;
        private Collider _activeHitCollider;
        private Interactable _castInteractable;

        private void Start()
        {
            // Turns the inspector's layer index into a bit mask; for example, layer 8 becomes 256.
            // Update relies on this conversion having already run.
            _castLayer = 1 << _castLayer;
        }

        private void Update()
        {
            if (_castTarget != null)
                _castOrigin.LookAt(_castTarget);
            if (Physics.Raycast(_castOrigin.position, _castOrigin.forward, out RaycastHit hit, _maxCastDistance, _castLayer))
            {
                if (_activeHitCollider != hit.collider)
                {
                    _activeHitCollider = hit.collider;
                    var interactable = _activeHitCollider.GetComponent<Interactable>();
                    if(interactable != null) {
                        _castInteractable = interactable;
                        SetInteractable(interactable);
                    }
                    else if(_castInteractable == _activeInteractable)
                    {
                        _castInteractable = null;
                        ClearInteractable(_activeInteractable);
                    }
                }
            }
            else
            {
                _activeHitCollider = null;
                if(_castInteractable == _activeInteractable)
                {
                    _castInteractable = null;
                    ClearInteractable(_activeInteractable);
                }
            }
        }

        private void DebugDrawCast(Color rayColor)
        {
            Debug.DrawRay(_castOrigin.position, _castOrigin.forward * _maxCastDistance, rayColor);
        }
    }
}
