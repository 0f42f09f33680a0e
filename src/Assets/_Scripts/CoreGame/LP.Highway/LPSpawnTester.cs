/*
 * Fills one SpawnArea with one SpawnGroup under a temporary parent for previewing placement, using
 * the area's Debug methods so it works without play mode. RefreshArea clears the parent and fills
 * it again; ClearArea only clears it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class SpawnTester : MonoBehaviour
    {
        [SerializeField]
        SpawnGroup _group;

        [SerializeField]
        SpawnArea _area;

        [SerializeField]
        Transform _tempParent;

        public SpawnGroup Group
        {
            get
            {
                return _group;
            }

            set
            {
                _group = value;
            }
        }

        /// <summary>
        /// Refresh needs the group, the area and the parent all assigned.
        /// </summary>
        public bool IsSetUp()
        {
            return _group != null && _area != null && _tempParent != null;
        }
        public void RefreshArea()
        {
            if (!IsSetUp())
            {
                Debug.LogWarning("Tester Isn't Set Up.");
                return;
            }

            ClearTempParent();
            FillSpawnArea();
        }

        public void ClearArea()
        {
            ClearTempParent();
        }

        private void ClearTempParent()
        {
            // Children are gathered first because destroying them while iterating the transform
            // changes the set being iterated.
            List<Transform> children = new List<Transform>(_tempParent.childCount);
            foreach (Transform t in _tempParent)
            {
                children.Add(t);
            }

            foreach (Transform t in children)
            {
                // DestroyImmediate is used because Destroy does not take effect outside play mode.
                DestroyImmediate(t.gameObject);
            }
        }

        /// <summary>
        /// Asks for the area's full capacity, which the group then scales by density, and lets the
        /// area position and ground-snap the new objects.
        /// </summary>
        void FillSpawnArea()
        {
            int amount = _area.DebugMaxCapacity();
            var itemsToSpawn = _group.GetRandomItems(amount);
            List<GameObject> gameObjects = new List<GameObject>();
            foreach (SpawnGroup.SpawnGroupItem item in itemsToSpawn)
            {
                // New objects keep their world position when parented; SpawnInto then moves them
                // into place.
                GameObject go = Instantiate(item.Item, _tempParent, true);
                item.ApplyRandomScaleAndRotation(go);
                gameObjects.Add(go);
            }
            _area.DebugSpawnInto(gameObjects.ToArray());
        }

    }
}
