/*
 * Records the first component of type T to run Awake as the shared instance. A second one logs an
 * error and stays alive but unregistered. OnDestroy clears the slot only for the registered
 * instance.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }

    }

    public static bool isInitialized
    {
        get { return instance != null; }
    }


    protected virtual void Awake()
    {
        if (Singleton<T>.instance != null)
        {
            Debug.LogError("Singleton被初始化了两次:" + typeof(T).Name);
            return;
        }
        instance = this as T;
    }
    protected virtual void OnDestroy()
    {
        if (instance == this as T)
        {
            instance = null;
        }
    }
}
