// Replacement for PoolManager (PathologicalGames): named spawn pools that reuse despawned instances.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        internal readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPoolsDict()
        {
            EngineHost.OnReset += () => pools.Clear();
        }

        public bool ContainsKey(string poolName) => pools.TryGetValue(poolName, out SpawnPool p) && p != null;

        public SpawnPool this[string key] => pools[key];

        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName + "Pool").AddComponent<SpawnPool>();
            pool.poolName = poolName;
            return pools[poolName] = pool;
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;
        internal readonly List<Transform> despawned = new List<Transform>();

        public PrefabPool(Transform prefab) => this.prefab = prefab;
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        readonly Dictionary<Transform, PrefabPool> spawned = new Dictionary<Transform, PrefabPool>();

        public bool dontDestroyOnLoad
        {
            set
            {
                if (value)
                {
                    DontDestroyOnLoad(gameObject);
                }
            }
        }

        public PrefabPool GetPrefabPool(Transform prefab) => prefabPools.Find(p => p.prefab == prefab);

        public bool IsSpawned(Transform instance) => instance != null && spawned.ContainsKey(instance);

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform t = Make(prefabPool, Vector3.zero, Quaternion.identity);
                t.gameObject.SetActive(false);
                prefabPool.despawned.Add(t);
            }
        }

        Transform Make(PrefabPool pp, Vector3 pos, Quaternion rot)
        {
            Transform t = ((GameObject)Instantiate(pp.prefab.gameObject, pos, rot)).transform;
            t.parent = transform;
            return t;
        }

        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            PrefabPool pp = GetPrefabPool(prefab);
            if (pp == null)
            {
                CreatePrefabPool(pp = new PrefabPool(prefab));
            }
            pp.despawned.RemoveAll(d => d == null);
            Transform t = pp.despawned.Count > 0 ? pp.despawned[pp.despawned.Count - 1] : Make(pp, pos, rot);
            pp.despawned.Remove(t);
            spawned[t] = pp;
            t.parent = transform;
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            t.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return t;
        }

        public void Despawn(Transform instance)
        {
            // An instance that this pool did not spawn, or has already despawned, is skipped here
            // without any message, whereas PoolManager logs an error for it.
            if (instance == null || !spawned.TryGetValue(instance, out PrefabPool pp))
            {
                return;
            }
            spawned.Remove(instance);
            pp.despawned.Add(instance);
            instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds, null));

        public void Despawn(Transform instance, float seconds, Transform parent) => StartCoroutine(DespawnLater(instance, seconds, parent));

        IEnumerator DespawnLater(Transform instance, float seconds, Transform parent)
        {
            yield return new WaitForSeconds(seconds);
            if (IsSpawned(instance))
            {
                Despawn(instance);
                if (parent != null)
                {
                    instance.parent = parent;
                }
            }
        }

        public void Clear()
        {
            List<Transform> all = new List<Transform>(spawned.Keys);
            prefabPools.ForEach(pp => all.AddRange(pp.despawned));
            all.ForEach(t => { if (t != null) Destroy(t.gameObject); });
            spawned.Clear();
            prefabPools.Clear();
        }

        void OnDestroy()
        {
            if (poolName != null && PoolManager.Pools.pools.TryGetValue(poolName, out SpawnPool p) && p == this)
            {
                PoolManager.Pools.pools.Remove(poolName);
            }
        }
    }
}
