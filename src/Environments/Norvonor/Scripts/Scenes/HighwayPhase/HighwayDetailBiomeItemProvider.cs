/*
 * Hands out pooled highway detail objects. It keeps one biome, picked by weight, until that
 * biome's duration runs out, then picks again. For a depth key it draws a random item from the
 * biome's group and scales and rotates a pooled instance of it.
 */
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class HighwayDetailBiomeItemProvider : MonoBehaviour
    {
        [SerializeField]
        private HighwayDetailBiome[] _biomes;

        private HighwayDetailBiome _currentBiome;
        private float _biomeEndTime;
        private MultiObjectPool _pool;

        private void Awake()
        {
            _pool = new MultiObjectPool(transform);
            foreach (var biome in _biomes)
            {
                // Every biome is initialized here, before any GetSpawn call.
                biome.Init();
            }
        }

        public HighwayDetailInstance GetSpawn(DepthGroupKey key)
        {
            // The first call has no biome and so always picks one; a new pick may give the same
            // biome again.
            if (_currentBiome == null || Time.time >= _biomeEndTime)
            {
                _currentBiome = _biomes.GetWeightedRandom();
                _biomeEndTime = Time.time + _currentBiome.Duration;
            }

            var group = _currentBiome.GetGroup(key);

            // A biome without a group for this key, or a group that yields no item, gives the
            // caller null.
            if (group == null)
            {
                return null;
            }

            var item = group.GetRandomItem();

            if (item == null)
            {
                return null;
            }

            var poolItem = _pool.GetInstance(item.Detail);
            item.ApplyRandomScaleAndRotation(poolItem.Instance);

            return new HighwayDetailInstance(poolItem, item.GetSize(), item.RandomDelay);
        }
    }
}
