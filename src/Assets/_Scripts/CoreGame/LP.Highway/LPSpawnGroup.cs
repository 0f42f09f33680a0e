/*
 * Defines a weighted kind of scenery batch: how long it lasts, how densely it fills an area, and a
 * weighted list of prefabs with random scale and rotation ranges. Batches are built by drawing
 * item entries by weight up to a density-scaled count.
 */
using System;
using UnityEngine;
using Norvonor.LPEngine.Utilities;

namespace Norvonor.LPEngine.Highway
{
    public class SpawnGroup : MonoBehaviour, IWeighted
    {
        [SerializeField]
        Vector2 _durationRange;

        /// <summary>
        /// Both ends are 0.5 by default, so a group fills half of the capacity it is given.
        /// </summary>
        [SerializeField]
        Vector2 _densityRange = new Vector2(0.5f, 0.5f);

        [SerializeField]
        int _weight = 1;

        [SerializeField]
        SpawnGroupItem[] _spawnableItems;

        public int Weight
        {
            get
            {
                return _weight;
            }
        }

        /// <summary>
        /// A new value from the range is drawn on every read.
        /// </summary>
        public float Duration
        {
            get
            {
                return _durationRange.GetRandomBetween();
            }
        }

        public float Density
        {
            get
            {
                return _densityRange.GetRandomBetween();
            }
        }

        /// <summary>
        /// Truncates capacity × density, e.g. 15 × 0.5 = 7.5 gives 7 items; zero capacity or
        /// density gives an empty array.
        /// </summary>
        public SpawnGroupItem[] GetRandomItems(int maxItems)
        {
            int amountOfItems = (int)(maxItems * Density);
            SpawnGroupItem[] items = new SpawnGroupItem[amountOfItems];
            for (int i = 0; i < amountOfItems; i++)
            {
                items[i] = GetRandomItem();
            }

            return items;
        }

        /// <summary>
        /// Entries are drawn by their own weight, so the same entry can appear more than once.
        /// </summary>
        public SpawnGroupItem GetRandomItem()
        {
            return _spawnableItems.GetWeightedRandom();
        }

        [Serializable]
        public class SpawnGroupItem : IWeighted
        {
            [SerializeField]
            GameObject _spwanObject;

            [SerializeField]
            int _weight = 1;

            [Header("Random Transforms")]
            [SerializeField]
            Vector2 _scaleRange = new Vector2(1f, 1f);

            [SerializeField]
            Vector2 _rotationRange = new Vector2(0, 360);

            public int Weight
            {
                get
                {
                    return _weight;
                }
            }

            public GameObject Item
            {
                get
                {
                    return _spwanObject;
                }
            }

            public void ApplyRandomScaleAndRotation(GameObject instance)
            {
                // Uniform scale across all three axes, from the configured range.
                instance.transform.localScale = Vector3.one * _scaleRange.GetRandomBetween();
                // Only Y is randomised, and world rotation is set outright, so any earlier
                // rotation is replaced.
                Quaternion randomRotation = Quaternion.Euler(new Vector3(0f, _rotationRange.GetRandomBetween(), 0f));
                instance.transform.rotation = randomRotation;
            }
        }
    }
}
