using UnityEngine;

namespace Norvonor.LPEngine.Factory
{
    public abstract class FactoryMonoBehavior<T> : MonoBehaviour where T : FactoryMonoBehavior<T>
    {
        public static T Create(GameObject owner = null, bool ownObject = false)
        {
            GameObject temp = owner;

            if(temp == null)
            {
                temp = new GameObject(typeof(T).Name);
            } else if (ownObject)
            {
                temp = new GameObject();
                temp.transform.SetParent(owner.transform);
            }

            T t = temp.AddComponent<T>();
            t.OnCreate();
            return t;
        }

        public abstract void OnCreate();
    }
}
