/// <summary>
/// 基于 .net Generic 泛型 的 基类
/// </summary>
public class SingletonBase
{
    /// <summary>
    /// Set by Initialize and cleared by UnInitialize. An override that skips the base call leaves
    /// the flag unchanged.
    /// </summary>
    public bool initialized = false;

    /// <summary>
    /// 单例初始化调用：子类复写并不用调用
    /// </summary>
    public virtual void Initialize()
    { 
        initialized = true;
    }
    /// <summary>
    /// 单例结束调用：子类复写并不用调用
    /// </summary>
    public virtual void UnInitialize()
    {
        initialized = false;
    }
}

public class SingletonWithOutMono<T> : SingletonBase where T : SingletonBase, new()
{
    /// <summary>
    /// 对外的访问的唯一显示//根据需求，使用了内部属性访问
    /// </summary>
    public static T instance
    {
        get
        {
            // Double-checked lock: the outer check skips locking once the instance exists. The
            // inner check stops two threads that both saw null from each creating an instance.
            if (instance_ == null)
            {
                lock (LockHelper)
                {
                    if (instance_ == null)
                    {
                        // instance_ is static per closed type T, so each T gets its own lazily
                        // built object, created with new T() and then initialized.
                        instance_ = new T();
                        instance_.Initialize();
                    }
                }
            }

            return instance_;
        }
    }


    private static T instance_ = default(T);

    private static readonly object LockHelper = new object();

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void UnInitialize()
    {
        base.UnInitialize();
        Dispose();
    }
    public  void Dispose()
    {
        // Clears only the shared slot. The next read of instance builds and initializes a fresh T.
        instance_ = default(T);
    }
}
