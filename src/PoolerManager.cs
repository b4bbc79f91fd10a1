/*
 * Hands out pooled instances, lazily creating one MMSimpleObjectPooler component on this object
 * per source, keyed either by prefab reference or by Resources path. The first request for a key
 * creates and fills the pool, and later requests reuse it. InitPoolers does nothing, so every pool
 * comes from a request.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using UnityEngine;

public class PoolerManager : Manager<PoolerManager>
{
    private Dictionary<GameObject, MMSimpleObjectPooler> gameObjectDic = new Dictionary<GameObject, MMSimpleObjectPooler>();
    private Dictionary<string, MMSimpleObjectPooler> stringDic = new Dictionary<string, MMSimpleObjectPooler>();

    void Start()
    {
        InitPoolers();
    }

    void InitPoolers()
    {

    }

    private void PoolGameObject(GameObject obj, string name = "")
    {
        MMSimpleObjectPooler pooler;
        pooler = gameObject.AddComponent<MMSimpleObjectPooler>();
        pooler.PoolSize = 0;
        pooler.GameObjectToPool = obj;
        pooler.FillObjectPool();
        if (!string.IsNullOrEmpty(name))
            pooler.SetName(name);
        // Dictionary.Add throws on a repeated key. The caller only reaches this after ContainsKey
        // is false.
        gameObjectDic.Add(obj, pooler);
    }

    public GameObject GetPooledGameobject(GameObject obj, string name = "")
    {
        if (!gameObjectDic.ContainsKey(obj))
        {
            PoolGameObject(obj, name);
        }

        // A different name on a later call is ignored, because the pool for this prefab already
        // exists.
        return gameObjectDic[obj].GetPooledGameObject();
    }

    private void PoolPath(string path, string name = "")
    {
        MMSimpleObjectPooler pooler;
        pooler = gameObject.AddComponent<MMSimpleObjectPooler>();
        pooler.PoolSize = 0;
        pooler.GameObjectToPool = Resources.Load(path) as GameObject;
        // On a missing resource the pooler stays on the object unregistered, so the request gets
        // null and the next request for this path retries the load.
        if (pooler.GameObjectToPool == null)
        {
            Debug.LogErrorFormat("回收池初始化错误,没找到路径为:{0}的资源", path);
            return;
        }
        pooler.FillObjectPool();
        if (!string.IsNullOrEmpty(name))
            pooler.SetName(name);
        stringDic.Add(path, pooler);
    }

    public GameObject GetPooledGameobject(string path, string name = "")
    {
        if (!stringDic.ContainsKey(path))
        {
            PoolPath(path, name);
        }

        // A failed load leaves no entry, so the result is null.
        return stringDic.TryGetValue(path, out var pooler) ? pooler.GetPooledGameObject() : null;
    }
}
