/*
 * Keeps one static instance per manager type, registered from Awake. A later duplicate destroys
 * its own GameObject. When dontDestroyOnLoad is true, the first registered instance persists
 * across scene loads.
 */
using UnityEngine;

/// <summary>
/// 继承自Monobehavior,单例模式下的管理类.
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class Manager<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// 确保每次加载场景时,该游戏物体不会被销毁.相同类型对象如果已经有一个了,那么将自己销毁.
    /// </summary>
    protected static bool dontDestroyOnLoad = true;

    /// <summary>
    /// Static fields belong to each closed generic type, so each T has its own instance and its own
    /// dontDestroyOnLoad flag.
    /// </summary>
    private static T instance;//保存一个静态对象

    public static T Instance
    {
        get
        {
            return instance;
        }

        set
        {
            if (null == value)
            {
                return;
            }
            if (null == instance)
            {
                instance = value;
                if (dontDestroyOnLoad)
                {//跨场景
                    DontDestroyOnLoad(instance.gameObject);
                }
            }
            else if (instance != value) //重复的实例
            {
                // The duplicate's whole GameObject is destroyed, including any other components on
                // it.
                Destroy(value.gameObject);
            }
        }
    }
    public virtual void Awake()
    {
        Instance = this as T;
    }
    protected virtual void OnDestroy()
    {
        if (Instance == this as T)
        {
            Instance = default(T);
        }
    }
}
