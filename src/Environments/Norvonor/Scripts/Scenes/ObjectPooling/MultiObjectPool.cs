/*
 * Pools GameObjects from many prefabs at once, keeping one idle list per prefab name. GetInstance
 * hands out an Item that remembers this pool, so the caller can later send the object back through
 * Item.Return.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.ObjectPooling
{
	public class MultiObjectPool
	{
		public class Item
		{
			private GameObject _instance;
			public GameObject Instance { get { return _instance; } }

			private MultiObjectPool _pool;

			public Item(GameObject instance, MultiObjectPool pool)
			{
				_instance = instance;
				_pool = pool;
			}

			public void Return()
			{
				_pool.Return(Instance);
			}
		}

		private Dictionary<string, List<GameObject>> _allObjectPools;
		private Transform _parentObj;

		public MultiObjectPool(Transform parentObj)
		{
			_parentObj = parentObj;
			_allObjectPools = new Dictionary<string, List<GameObject>>();
		}

		public Item GetInstance(GameObject prefab)
		{
			return new Item(GetInstanceRaw(prefab), this);
		}

		private GameObject GetInstanceRaw(GameObject prefab)
		{
			// Pools are keyed by name, so two different prefabs with the same name share one list.
			var name = prefab.name;
			if (!_allObjectPools.ContainsKey(name))
			{
				_allObjectPools.Add(name, new List<GameObject>());
			}

			GameObject retInstance;
			if (_allObjectPools[name].Count > 0)
			{
				// Reuses the earliest returned object first.
				retInstance = _allObjectPools[name][0];
				_allObjectPools[name].RemoveAt(0);
			}
			else
			{
				retInstance = CreateNewInstance(prefab);
			}
			retInstance.transform.SetParent(_parentObj);
			retInstance.SetActive(true);

			return retInstance;
		}

		public void Return(GameObject instance)
		{
			// Looks up the list by the instance's current name, which matches the prefab only
			// because CreateNewInstance renamed it; an object renamed since then lands in a
			// different list.
			var name = instance.name;
			if (!_allObjectPools.ContainsKey(name))
			{
				_allObjectPools.Add(name, new List<GameObject>());
			}

			_allObjectPools[name].Add(instance);
			instance.transform.SetParent(_parentObj);
			instance.SetActive(false);
		}

		private GameObject CreateNewInstance(GameObject prefab)
		{
			var instance = GameObject.Instantiate(prefab);
			// Replaces the clone suffix Unity adds, so that Return files the object under its
			// prefab's name.
			instance.name = prefab.name;
			return instance;
		}
	}
}
