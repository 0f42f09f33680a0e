/*
 * Each frame it compares every registered InBoundsObject's position with a box collider's world
 * bounds and sets that object active only when inside. Objects join through AddInBoundsObj or the
 * serialized list, and the list never holds the same object twice.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Norvonor.LPEngine.Highway
{
    public class InBoundsUpdater : MonoBehaviour
    {
        [SerializeField]
        BoxCollider _bounds;

        [SerializeField]
        List<InBoundsObject> _inBoundsObjects;

        public void AddInBoundsObj(InBoundsObject ibo)
        {
            if(!_inBoundsObjects.Contains(ibo))
            {
                _inBoundsObjects.Add(ibo);
            }
        }

        public void RemoveInBoundsObj(InBoundsObject ibo)
        {
            if(_inBoundsObjects.Contains(ibo))
            {
                _inBoundsObjects.Remove(ibo);
            }
        }

        public void UpdateAllObjects()
        {
            // Destroyed Unity objects compare equal to null, so this drops them before
            // UpdateBounds is called on them.
            _inBoundsObjects.RemoveAll(ibo => ibo == null);
            foreach (InBoundsObject ibo in _inBoundsObjects)
            {
                ibo.UpdateBounds(_bounds.bounds);
            }
        }

        /// <summary>
        /// Tests the position point only, not the object's own extent.
        /// </summary>
        public bool InBounds(InBoundsObject ibo)
        {
            return _bounds.bounds.Contains(ibo.transform.position);
        }

        /// <summary>
        /// This runs even while the objects themselves are inactive, which is what lets them switch
        /// back on.
        /// </summary>
        private void Update()
        {
            UpdateAllObjects();
        }
    }
}
