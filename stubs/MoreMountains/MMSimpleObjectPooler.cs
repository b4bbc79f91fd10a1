// Stand-in for More Mountains' MMSimpleObjectPooler (MoreMountains.Tools): written from this project's callers,
// not the real code. Pooled instances wait, inactive, under a holder object that is a child of the pooler's
// own GameObject, so they live as long as the pooler does.
using System.Collections.Generic;
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMSimpleObjectPooler : MonoBehaviour
    {
        public GameObject GameObjectToPool;
        public int PoolSize;

        private readonly List<GameObject> pool = new List<GameObject>();
        private GameObject holder;
        private string holderName;

        // Makes PoolSize waiting instances.
        public void FillObjectPool()
        {
            for (int i = 0; i < PoolSize; i++)
                AddOne();
        }

        // Names the object the waiting instances sit under.
        public void SetName(string name)
        {
            holderName = name;
            Holder().name = name;
        }

        // An inactive pooled instance, else a new one added to the pool; either way still inactive.
        public GameObject GetPooledGameObject()
        {
            pool.RemoveAll(o => o == null);
            foreach (var obj in pool)
            {
                if (!obj.activeSelf) return obj;
            }
            return AddOne();
        }

        private GameObject AddOne()
        {
            GameObject obj = Instantiate(GameObjectToPool, Holder().transform);
            obj.SetActive(false);
            pool.Add(obj);
            return obj;
        }

        private GameObject Holder()
        {
            if (holder == null)
            {
                string name = holderName;
                if (string.IsNullOrEmpty(name))
                    name = "[Pool] " + (GameObjectToPool != null ? GameObjectToPool.name : "");
                holder = new GameObject(name);
                holder.transform.SetParent(transform);
            }
            return holder;
        }
    }
}
