/*
 * Keeps reusable clones of one MonoBehaviour template, activating them when handed out and
 * deactivating and re-parenting them when returned. ObjectPoolItem wraps each clone with a link
 * back to its pool and can own child pooled objects. ReturnToPool sends those children back first,
 * before the item itself goes back.
 */
using Norvonor.LPEngine.Highway;
using System.Collections.Generic;
using UnityEngine;

namespace Norvonor.LPEngine.ObjectPooling
{
    public class ObjectPool<T> where T : MonoBehaviour
    {
        private T _template;
        private List<ObjectPoolItem<T>> _idlePool;
        private Transform _poolParent;

        public ObjectPool(T template, Transform poolParent, int initialSize = 1)
        {
            _template = template;
            _poolParent = poolParent;

            _idlePool = new List<ObjectPoolItem<T>>(initialSize);

            // The template is deactivated before cloning, so the clones made here start inactive
            // until they are handed out.
            _template.gameObject.SetActive(false);

            for (int i = 0; i < initialSize; i++)
            {
                // Pre-fills the pool with initialSize inactive clones under the pool parent.
                _idlePool.Add(GetNewItem());
            }
        }

        public ObjectPoolItem<T> GetInstance()
        {
            ObjectPoolItem<T> item;
            
            if(_idlePool.Count > 0)
            {
                // Takes the oldest idle item; when none is idle, a new clone is made.
                item = _idlePool[0];
                _idlePool.RemoveAt(0);
            }
            else
            {
                item = GetNewItem();
            }

            item.BaseValue.gameObject.SetActive(true);
            return item;
        }

		/// <summary>
		/// Behaves the same as GetInstance: the T1 type argument does not change which item is
		/// returned.
		/// </summary>
		public ObjectPoolItem<T> GetInstance<T1>() where T1 : T
		{
			ObjectPoolItem<T> item;

			if (_idlePool.Count > 0)
			{
				item = _idlePool[0];
				_idlePool.RemoveAt(0);
			}
			else
			{
				item = GetNewItem();
			}

			item.Value.gameObject.SetActive(true);
			return item;
		}

		public List<ObjectPoolItem<T>> GetInstances(int count)
		{
			List<ObjectPoolItem<T>> items = new List<ObjectPoolItem<T>>();
			for(int i = 0; i < count; i++)
			{
				// Returns count active items; a count of zero or less yields an empty list.
				items.Add(GetInstance<T>());
			}

			return items;
		}

		private ObjectPoolItem<T> GetNewItem()
        {
            return new ObjectPoolItem<T>(GameObject.Instantiate(_template, _poolParent), this);
        }

        public void Return(ObjectPoolItem<T> item)
        {
            item.Value.gameObject.SetActive(false);
            item.Value.transform.SetParent(_poolParent);
            _idlePool.Add(item);
        }
    }

    public abstract class ObjectPoolItem : IPooledObject
	{
        private List<IPooledObject> _children;
        public abstract MonoBehaviour BaseValue { get; }

		public void AddChild(IPooledObject child)
		{
            if(_children == null)
			{
                _children = new List<IPooledObject>();
			}
            _children.Add(child);
		}

        /// <summary>
        /// Children go back to their own pools first, and the list is cleared so the reused item
        /// starts with no children.
        /// </summary>
        public virtual void ReturnToPool()
		{
            if(_children != null)
			{
                foreach(var child in _children)
				{
                    child.ReturnToPool();
				}
                _children.Clear();
			}
		}
	}

    public class ObjectPoolItem<T> : ObjectPoolItem where T : MonoBehaviour
    {

        public override MonoBehaviour BaseValue { get { return _value; } }

        public T Value { get { return _value; } }
        
        private T _value;

        private ObjectPool<T> Pool;

        public ObjectPoolItem(T value, ObjectPool<T> pool)
        {
            _value = value;
            Pool = pool;
        }

        public override void ReturnToPool()
        {
            // Children are released before this item rejoins its pool.
            base.ReturnToPool();
            Pool.Return(this);            
        }
    }
}
