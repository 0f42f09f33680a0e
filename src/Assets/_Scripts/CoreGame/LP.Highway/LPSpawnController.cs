/*
 * Streams scenery along a lane from this transform toward a despawn marker. For each SpawnArea it
 * fills a pooled MoveGroup with pooled items from the current SpawnGroup, sets their positions
 * through the area and sends the group travelling. After the group has moved by the area's depth,
 * the same area spawns again, so batches follow each other without gaps. Groups change over time,
 * and during a change each batch mixes the current and next group by how far the change has
 * progressed.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.Factory;
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class SpawnController : MonoBehaviour
    {
        [SerializeField]
        SpawnGroup[] _allGroups;

        [SerializeField]
        SpawnArea[] _allAreas;

        [SerializeField]
        float _moveSpeed;

        [SerializeField]
        GameObject _despawnMarker;

        [SerializeField]
        float _transitionLength = 1f;

        MultiObjectPool _objectPool;

        ObjectPool<MoveGroup> _moveGroupPool;

        SpawnGroup _currentGroup;
        SpawnGroup _nextGroup;

        bool _isTransitioning;
        float _transitionAmount;
        float _groupTime;

        float _despawnDistance;
        Vector3 _moveDirection;

        GameObject _poolParent;

        private void Awake()
        {
            // One holder for every pooled object, kept under this controller.
            _poolParent = new GameObject("POOL_PARENT");
            _poolParent.transform.SetParent(transform);
            // A MoveGroup made on this object serves as the pool prefab for moving groups.
            MoveGroup prefab = MoveGroup.Create(gameObject, true);
            _moveGroupPool = new ObjectPool<MoveGroup>(prefab, _poolParent.transform, 1);

            _objectPool = new MultiObjectPool(_poolParent.transform);

            _currentGroup = _allGroups.GetRandomSelection();
            _nextGroup = _allGroups.GetRandomSelection();
            // The length is stored as the trip distance, then the vector is normalised for use as
            // a unit direction.
            _moveDirection = _despawnMarker.transform.position - transform.position;
            _despawnDistance = _moveDirection.magnitude;
            _moveDirection.Normalize();
            // Spawning starts in Awake, so each area gets its first batch before the first frame.
            foreach (SpawnArea sa in _allAreas)
            {
                DoSpawn(sa);
            }
        }

        private void Update()
        {
            // Once the current group's time runs out, the transition advances; after
            // _transitionLength seconds the next group takes over.
            _groupTime += Time.deltaTime;
            if (_groupTime > _currentGroup.Duration)
            {
                _isTransitioning = true;
                _transitionAmount += Time.deltaTime;
                if (_transitionAmount > _transitionLength)
                {
                    SetNextGroup();
                }
            }
        }

        /// <summary>
        /// The outgoing next group becomes current, and a new next group is picked by weight.
        /// </summary>
        private void SetNextGroup()
        {
            _currentGroup = _nextGroup;
            _nextGroup = _allGroups.GetWeightedRandom();
            _isTransitioning = false;
            _transitionAmount = 0f;
            _groupTime = 0f;
        }

        void DoSpawn(SpawnArea area)
        {            
            SpawnInArea(area);
        }

        /// <summary>
        /// Splits the area's capacity by transition progress. With capacity 20 and progress 0.25 of
        /// 1, the current group is asked for 15 and the next for 5. Each group then scales its
        /// share by its own density. Outside a transition the progress is 0, so the current group
        /// gets everything.
        /// </summary>
        void SpawnInArea(SpawnArea area)
        {
            int maxItems = area.MaxCapacity;
            float remainingTransitionLength = 1 - (_transitionAmount / _transitionLength);
            int currentItemAmount = (int)(maxItems * remainingTransitionLength);
            List<SpawnGroup.SpawnGroupItem> itemsToSpawn = new List<SpawnGroup.SpawnGroupItem>(_currentGroup.GetRandomItems(currentItemAmount));

            if (_isTransitioning)
            {
                int nextItemAmount = maxItems - currentItemAmount;
                itemsToSpawn.AddRange(_nextGroup.GetRandomItems(nextItemAmount));
            }
            

            // Filled in the loop below and read by the completion callback, so the items handed
            // back are exactly those in this batch.
            List<MultiObjectPool.Item> newItems = new List<MultiObjectPool.Item>();
            List<GameObject> gameObjects = new List<GameObject>();

            ObjectPoolItem<MoveGroup> mg = _moveGroupPool.GetInstance();
            // When the group reaches the despawn distance, its items and then the group itself go
            // back to their pools.
            mg.Value.Init(_despawnDistance, _moveSpeed, transform.position, _moveDirection, () =>
                {
                    foreach(var item in newItems)
                    {
                        item.Return();
                    }
                    mg.ReturnToPool();
                });

            // The re-spawn distance is the area's size along the main axis of movement: X when
            // GetLargestDimension returns 0, Z otherwise. The next batch then starts just as this
            // one has moved clear.
            float moveDistance = _moveDirection.GetLargestDimension() == 0 ? area.BoundsSize.x : area.BoundsSize.z;
            mg.Value.SetCallback(moveDistance, () =>
            {
                DoSpawn(area);
            });

            foreach (SpawnGroup.SpawnGroupItem item in itemsToSpawn)
            {
                MultiObjectPool.Item poolItem = _objectPool.GetInstance(item.Item);
                newItems.Add(poolItem);
                gameObjects.Add(poolItem.Instance);

                // Make the random scale and rotation changes.
                item.ApplyRandomScaleAndRotation(poolItem.Instance);
                poolItem.Instance.transform.SetParent(mg.Value.transform);
            }
            // Positions are set in world space after parenting, so the area's placement and ground
            // snap apply at spawn time.
            area.SpawnInto(gameObjects.ToArray());

        }
    }
}
