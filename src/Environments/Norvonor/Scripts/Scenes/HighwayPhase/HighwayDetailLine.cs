/*
 * Moves a stream of roadside detail objects from a start point to an end point. A coroutine asks
 * the item provider for a detail in this line's depth group, places it just behind the start, and
 * waits until it has cleared that spot before spawning the next one. Update moves every live item
 * toward the end and returns it to its pool once it is close. The debug methods lay out the same
 * spacing statically, instantiating prefabs directly instead of using a pool.
 */
using System.Collections;
using System.Collections.Generic;
using Norvonor.LPEngine.ObjectPooling;
using Norvonor.LPEngine.Utilities;
using UnityEngine;

namespace Norvonor.LPEngine.Highway
{
    public class HighwayDetailLine : MonoBehaviour
    {
		/// <summary>
		/// Per-spawn record pairing the pooled object with its chosen size and extra delay; Offset
		/// shifts both the spawn position and the target end position.
		/// </summary>
		private class LineItem
		{
			public Vector3 Offset;

			private float _delay;
			private float _size;
			private Transform _itemTransform;
			private MultiObjectPool.Item _item;


			public LineItem(HighwayDetailInstance detail)
			{
				_item = detail.Item;
				_size = detail.Size;
				_delay = detail.Delay;
				_itemTransform = _item.Instance.transform;
			}

			public Transform ItemTransform { get { return _itemTransform; } }
			public MultiObjectPool.Item Item { get { return _item; } }
			public float Delay { get { return _delay; } }
            public float Size { get { return _size; } set { _size = value; } }

		}

		[SerializeField]
        private HighwayDetailBiomeItemProvider BiomeItemProvider;

		[SerializeField]
		private DepthGroupKey _depthGroupKey;
		public DepthGroupKey DepthGroupKey { get { return _depthGroupKey; } }

		[SerializeField]
		private Vector2 _localScaleRange;

		[SerializeField]
		private float _movementSpeed;

		[SerializeField]
		private Transform _startPoint = null;
		public Vector3 Center => (_endPoint.position - _startPoint.position) * 0.5f + _startPoint.position;

		[SerializeField]
		private Transform _endPoint = null;

		private List<LineItem> _allSpawns = new List<LineItem>();

		private Transform _activeItemParent;

		private const float MIN_DISAPPEAR_DISTANCE = 0.3f;

		private Coroutine _spawnCoroutine;

		private void OnEnable()
		{
			if (_spawnCoroutine == null)
			{
				_spawnCoroutine = StartCoroutine(C_SpawnRoutine());
			}

			if(_activeItemParent == null)
			{
				_activeItemParent = new GameObject("SpawnLineParent").transform;
				_activeItemParent.SetParent(transform);
			}
		}

		private void OnDisable()
		{
			// Dropping the handle lets the next OnEnable start a fresh spawn routine.
			_spawnCoroutine = null;
		}

		private LineItem GetNewItem()
		{
			var detail = BiomeItemProvider.GetSpawn(_depthGroupKey);

			if(detail == null)
			{
				return null;
			}

			LineItem item = new LineItem(detail);
			_allSpawns.Add(item);

			item.Offset = Vector3.zero;
			var localScale = _localScaleRange.GetRandomBetween();

			/* Item from a prefab that is non-uniformly scaled so we use this approach if not proportional */
			item.ItemTransform.localScale *= localScale;

			var dir = (_endPoint.position - _startPoint.position).normalized;

			var actualSize = item.Size * item.ItemTransform.lossyScale.x;
			// Backs the item off by half its scaled width so its leading edge sits on the start
			// point; for example, size 2 with a lossy X scale of 1.5 gives a width of 3 and places
			// the item 1.5 units behind the start.
			item.ItemTransform.position = (item.Offset + _startPoint.position) + (dir * (-(actualSize * 0.5f)));
			item.ItemTransform.rotation = _startPoint.rotation;

			item.ItemTransform.SetParent(_activeItemParent);
			return item;
		}

		private bool UpdateItem(LineItem item)
		{
			Vector3 pos = item.ItemTransform.position;
			var endPos = _endPoint.position + item.Offset;
			var diff = endPos - pos;
			// Steps at _movementSpeed units per second along the direction measured before the
			// move, and the check below also uses that pre-move difference.
			item.ItemTransform.position = pos + _movementSpeed * Time.deltaTime * diff.normalized;

			/* For some prefabs, we calculated the size wrong so we will approximate disappear distance instead - this isn't realistic for all sized prefabs */
			if (diff.sqrMagnitude < MIN_DISAPPEAR_DISTANCE)
			{
				// The constant is compared with a squared length, so the cutoff is a distance of
				// about 0.55 units.
				return true;
			}

			return false;
		}

		private void ClearItem(LineItem item)
		{
			item.Item.Return();
			_allSpawns.Remove(item);
		}

		private IEnumerator C_SpawnRoutine()
		{
			yield return null;
			while (true)
			{
				var item = GetNewItem();

				if(item == null)
				{
					yield return new WaitForSeconds(0.2f);
				}
				else
				{
					// Waits for the item to travel its own scaled width plus its random delay, so
					// consecutive items do not overlap; size 2, scale 1 and speed 4 give 0.5 s
					// plus the delay.
					var waitTime = item.Size * item.ItemTransform.lossyScale.x / _movementSpeed;
					waitTime += item.Delay;

					// Keeps the wait at 0.01 s or more, so a zero or negative total cannot make
					// the loop spawn again without pausing.
					waitTime = Mathf.Clamp(waitTime, 0.01f, float.PositiveInfinity);

					yield return new WaitForSeconds(waitTime);
				}
			}
		}

		void Update()
		{
			// Finished items are collected first and cleared afterwards, because ClearItem removes
			// from _allSpawns and changing a list while a foreach walks it throws.
			List<LineItem> disappearedItems = new List<LineItem>();
			foreach (var item in _allSpawns)
			{
				if (UpdateItem(item))
				{
					disappearedItems.Add(item);
				}
			}

			foreach (var item in disappearedItems)
			{
				ClearItem(item);
			}
		}

        /*DEBUG CODE LIVES BELOW FOR DEBUGGER*************************************************/
		private LineItem Debug_GetItem(HighwayDetailBiome biome)
        {
			// Reads the group straight from the biome's serialized array and instantiates the
			// prefab itself, wrapping it in a pool item that has no pool.
			var group = biome.Debug_GetGroup(_depthGroupKey);

			if (group == null)
			{
				return null;
			}

			var selectedItem = group.GetRandomItem();

			if (selectedItem == null)
			{
				return null;
			}

			var detail = GameObject.Instantiate(selectedItem.Detail);

			var item = new MultiObjectPool.Item(detail, null);

			var posOffset = Vector3.zero;

            selectedItem.ApplyRandomScaleAndRotation(detail);
            
			detail.transform.SetParent(_activeItemParent);
			detail.transform.position = posOffset + _startPoint.position;
            detail.transform.rotation = _startPoint.rotation;
			var localScale = _localScaleRange.GetRandomBetween();
            detail.transform.localScale *= localScale;

			HighwayDetailInstance newInstance = new HighwayDetailInstance(item, selectedItem.GetSize(), selectedItem.RandomDelay);
			LineItem spawnItem = new LineItem(newInstance) { Offset = posOffset };

			return spawnItem;
		}

        public GameObject[] Debug_DetailLine(Transform parent, HighwayDetailBiome biome)
		{
			float tracking = 0f;

			// Points from the end back toward the start, so the layout begins at the end point and
			// fills toward the start.
			Vector3 dirVector = (_startPoint.position - _endPoint.position).normalized;

			float totalLength = Vector3.Distance(_startPoint.position, _endPoint.position);

			var spawns = new List<GameObject>();
			while(tracking < totalLength)
			{
				var item = Debug_GetItem(biome);

				if(item == null)
				{
					break;
				}

				var actualSize = item.Size * item.ItemTransform.lossyScale.x;
				var moveDist = actualSize / 2f;
				var posOffset = _endPoint.position + dirVector.normalized * (tracking + moveDist);

				item.ItemTransform.SetParent(parent);
				item.ItemTransform.position = posOffset;
				spawns.Add(item.Item.Instance);

				var waitTime = item.Size * item.ItemTransform.lossyScale.x / _movementSpeed;
				waitTime += item.Delay;

				waitTime = Mathf.Clamp(waitTime, 0.01f, float.PositiveInfinity);

				// Advances by the distance the running line covers between spawns, so the preview
				// matches runtime spacing: with the 0.5 s example above and speed 4, this adds 2
				// units plus 4 times the delay.
				tracking += waitTime * _movementSpeed;
			}

			return spawns.ToArray();
		}
	}
}
