/*
 * Spins this object at _rotationSpeed degrees per second, around its own up axis or, with local
 * space off, the world up axis.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Animations
{
    public class AutoRotateGameObject : MonoBehaviour
    {
        [SerializeField] private float _rotationSpeed;
        [SerializeField] private bool _localSpace = true;

        private void Update()
        {
            var axis = _localSpace ? transform.up : Vector3.up;
            transform.Rotate(axis, _rotationSpeed * Time.deltaTime, Space.World);
        }
    }
}
