/*
 * Activates an object. It first moves the object to where a 3 m ray along the origin's forward
 * direction hits a collider on the configured layer. With no hit, the object activates where it
 * already is.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Actions
{
    public class DropGameObjectAction : BaseAction
    {
        [SerializeField]
        private Transform _castDropOrigin;
        [SerializeField]
        private GameObject _objectToDrop;
        [SerializeField]
        private int _castLayer;

        private int _layerMask;
        
        private void Awake()
        {
            // Turns the layer index into a bitmask; for example, layer 8 gives 256.
            _layerMask = 1 << _castLayer;
        }

        public override void DoAction()
        {
            var rayOrigin = _castDropOrigin.position;
            var direction = _castDropOrigin.forward;

            if (Physics.Raycast(rayOrigin, direction, out var hitInfo, 3f, _layerMask))
            {
                if (hitInfo.collider.gameObject.layer == _castLayer)
                {
                    _objectToDrop.transform.position = hitInfo.point;
                }
            }

            _objectToDrop.SetActive(true);
        }
    }
}
