/*
 * Tags a collider with a surface key that FootstepsPlayer prefers over mesh vertex colors.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Sounds.Footsteps
{
    public class FootstepsCollider : MonoBehaviour
    {
        [SerializeField] private FootstepsCollection.CollectionKey _key;
        public FootstepsCollection.CollectionKey Key => _key;
    }
}
