/*
 * Each frame sweeps a sphere forward from the cast origin and makes the interactable on the hit
 * collider active, acting only when the hit collider changes. A hit without an interactable passes
 * null, which clears the active one. Every missed frame clears whatever is active and fires the
 * update event, even when nothing was set.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Interactables
{
    public class SphereCastInteractor : Interactor
    {
        [SerializeField]
        private float _castRadius = 0.5f;
        [SerializeField]
        private float _maxCastDistance = 1f;
        [SerializeField]
        private Transform _castOrigin;
        [SerializeField]
        private int _castLayer;
        private Collider _activeHitCollider;

        private void Start()
        {
            // Converts the layer index into a bit mask, so layer 8 becomes 256.
            _castLayer = 1 << _castLayer;
        }

        private void Update()
        {
            if(Physics.SphereCast(_castOrigin.position, _castRadius, _castOrigin.forward, out RaycastHit hit, _maxCastDistance, _castLayer))
            {
                if(_activeHitCollider != hit.collider)
                {
                    _activeHitCollider = hit.collider;
                    var interactable = _activeHitCollider.GetComponent<Interactable>();
                    SetInteractable(interactable);
                }
            }
            else
            {
                _activeHitCollider = null;
                ClearInteractable(_activeInteractable);
            }
        }
    }
}
