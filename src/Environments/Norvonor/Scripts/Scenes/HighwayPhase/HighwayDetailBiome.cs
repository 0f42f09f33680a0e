/*
 * Holds weighted biome definitions for roadside highway details. A biome maps depth-group keys to
 * groups, each group picks one of its weighted items, and an item carries a prefab plus random
 * scale, rotation and spacing ranges. HighwayDetailInstance bundles a pooled object with the size
 * and delay chosen for it. Init has to run before GetGroup, which reads the dictionary Init
 * builds, while Debug_GetGroup scans the serialized array directly and works without it.
 */
using System.Collections.Generic;
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class HighwayDetailBiome : MonoBehaviour, IWeighted
    {
        [SerializeField]
        private HighwayDetailBiomeGroup[] _depthGroups = new HighwayDetailBiomeGroup[1];

        [SerializeField]
        private Vector2 _durationRange = Vector2.one;

        [SerializeField]
		private int _weight = 1;

		public int Weight => _weight;
        /// <summary>
        /// Draws a new value from the range on every read, so two reads can return different
        /// durations.
        /// </summary>
        public float Duration => _durationRange.GetRandomBetween();

        private Dictionary<DepthGroupKey, HighwayDetailBiomeGroup> _groupDict;

        public void Init()
        {
            _groupDict = new Dictionary<DepthGroupKey, HighwayDetailBiomeGroup>();
            // When two groups share a key, only the first one in the array is kept; later
            // duplicates are skipped rather than making Add throw.
            foreach(var group in _depthGroups)
			{
                if(!_groupDict.ContainsKey(group.Key))
				{
                    _groupDict.Add(group.Key, group);
				}
			}
        }

        public HighwayDetailBiomeGroup GetGroup(DepthGroupKey key)
		{
            // Returns null for a key with no group; if Init has not built the dictionary yet, this
            // line throws on the null field.
            if(_groupDict.ContainsKey(key))
			{
                return _groupDict[key];
			}

            return null;
		}

        public HighwayDetailBiomeGroup Debug_GetGroup(DepthGroupKey key)
		{
            foreach (var group in _depthGroups)
            {
                if (group.Key == key)
                {
                    return group;
                }
            }

            return null;
        }
    }

    public class HighwayDetailBiomeGroup : MonoBehaviour
    {
        [SerializeField]
        private DepthGroupKey _key;
        public DepthGroupKey Key => _key;

        [SerializeField]
        private HighwayDetailBiomeGroupItem[] _biomeItems;

        public HighwayDetailBiomeGroupItem GetRandomItem()
		{
            return WeightedRandom.GetWeightedRandom(_biomeItems);
		}
    }

    public class HighwayDetailBiomeGroupItem : MonoBehaviour, IWeighted
    {
        [SerializeField]
        private GameObject _detailObject;
        public GameObject Detail => _detailObject;

		[SerializeField]
		private int _weight = 1;

		public int Weight => _weight;

		[SerializeField]
		private Renderer _boundsRenderer;

		[Header("Random Transforms")]
		[SerializeField]
		private Vector2 _scaleRange = new Vector2(1f, 1f);

		[SerializeField]
		private Vector2 _rotationRange = new Vector2(0f, 360f);

		[SerializeField]
		private Vector2 _nextItemDelayRange = new Vector2(0f, 0f);
        public float RandomDelay => _nextItemDelayRange.GetRandomBetween();


		public float GetSize()
		{
			// Width along world X of the renderer's bounds, multiplied by 100.
			return _boundsRenderer.bounds.size.x * 100;
		}

		public void ApplyRandomScaleAndRotation(GameObject instance)
		{
			// One random factor is used for all three axes, so the scale stays uniform; the
			// rotation turns only about Y and replaces any existing rotation.
			instance.transform.localScale = Vector3.one * _scaleRange.GetRandomBetween();
			var euler = new Vector3(0, _rotationRange.GetRandomBetween(), 0);
			var quat = Quaternion.Euler(euler);
			instance.transform.rotation = quat;
		}
	}

    public class HighwayDetailInstance
    {
        private float _delay;
        public float Delay => _delay;

        private float _size;
        public float Size => _size;

        private MultiObjectPool.Item _item;
        public MultiObjectPool.Item Item => _item;

        public HighwayDetailInstance(MultiObjectPool.Item item, float size, float delay)
		{
            _item = item;
            _size = size;
            _delay = delay;
		}
    }
}
