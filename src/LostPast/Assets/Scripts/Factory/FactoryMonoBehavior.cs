/*
 * Creates a component of the derived type T and then calls its OnCreate. With no owner, a new
 * object named after T hosts it; with ownObject, a new unnamed child of the owner does; otherwise
 * the component is added straight to the owner.
 */
using UnityEngine;

namespace Norvonor.LPEngine.Factory
{
    public abstract class FactoryMonoBehavior<T> : MonoBehaviour where T : FactoryMonoBehavior<T>
    {
        public static T Create(GameObject owner = null, bool ownObject = false)
        {
            GameObject host = owner;

            if(host == null)
            {
                host = new GameObject(typeof(T).Name);
            } else if (ownObject)
            {
                host = new GameObject();
                host.transform.SetParent(owner.transform);
            }

            T t = host.AddComponent<T>();
            t.OnCreate();
            return t;
        }

        public abstract void OnCreate();
    }
}
