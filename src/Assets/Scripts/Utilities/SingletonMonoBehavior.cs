/*
 * The first instance to wake becomes the shared Instance and gets OnSetSingleton; later instances
 * disable themselves.
 */
using UnityEngine;

public abstract class SingletonMonoBehavior<T> : MonoBehaviour where T : SingletonMonoBehavior<T>
{
    public static T Instance;

    public void Awake()
    {
        if (Instance == null)
        {
            Instance = (T)this;
            OnSetSingleton();
        }
        else
        {
            enabled = false;
        }
    }

    protected abstract void OnSetSingleton();
}
