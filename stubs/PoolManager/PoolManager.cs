// Stand-in for PathologicalGames PoolManager: named spawn pools that reuse instances of prefabs.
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
        private readonly Dictionary<string, SpawnPool> mPools = new Dictionary<string, SpawnPool>();

        public bool ContainsKey(string poolName)
        {
            return mPools.ContainsKey(poolName);
        }

        /// <summary>A new pool on a new GameObject named poolName.</summary>
        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new GameObject(poolName).AddComponent<SpawnPool>();
            mPools.Add(poolName, pool);
            return pool;
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();

        private readonly List<PrefabPool> mPrefabPools = new List<PrefabPool>();

        /// <summary>The parent of every instance: the pool's own transform.</summary>
        public Transform group
        {
            get { return transform; }
        }

        /// <summary>Takes the prefab pool in and makes its preloadAmount inactive instances under group.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            mPrefabPools.Add(prefabPool);
            for (int i = 0; i < prefabPool.preloadAmount; i++)
            {
                Transform inst = NewInstance(prefabPool);
                inst.gameObject.SetActive(false);
                prefabPool.despawned.Add(inst);
            }
        }

        /// <summary>
        /// An active instance of the prefab named prefabName under group: a despawned one, else (the pool
        /// is preloaded to its limit, first in first out) the oldest spawned one.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            PrefabPool prefabPool = mPrefabPools.Find(p => p.prefab.name == prefabName);
            if (prefabPool == null)
                return null;

            Transform inst;
            if (prefabPool.despawned.Count > 0)
            {
                inst = prefabPool.despawned[0];
                prefabPool.despawned.RemoveAt(0);
            }
            else
            {
                inst = prefabPool.spawned[0];
                prefabPool.spawned.RemoveAt(0);
                inst.gameObject.SetActive(false);
            }

            prefabPool.spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        /// <summary>Deactivates a spawned instance and keeps it for reuse.</summary>
        public void Despawn(Transform instance)
        {
            PrefabPool prefabPool = mPrefabPools.Find(p => p.spawned.Contains(instance));
            if (prefabPool == null)
                return;
            prefabPool.spawned.Remove(instance);
            prefabPool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
        }

        public void DespawnAll()
        {
            foreach (PrefabPool prefabPool in mPrefabPools)
            {
                foreach (Transform inst in prefabPool.spawned.ToArray())
                    Despawn(inst);
            }
        }

        private Transform NewInstance(PrefabPool prefabPool)
        {
            GameObject go = (GameObject)Object.Instantiate(prefabPool.prefab.gameObject);
            go.name = prefabPool.prefab.name;
            go.transform.SetParent(group, false);
            return go.transform;
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount;
        public bool cullDespawned;
        public int cullAbove;
        public float cullDelay;
        public bool limitInstances;
        public int limitAmount;
        public bool limitFIFO;

        // Spawned instances oldest first; despawned instances waiting for reuse.
        internal List<Transform> spawned;
        internal List<Transform> despawned;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
            inspectorInstanceConstructor();
        }

        /// <summary>Starts the instance lists afresh (the pool holds no instances yet).</summary>
        public void inspectorInstanceConstructor()
        {
            spawned = new List<Transform>();
            despawned = new List<Transform>();
        }
    }
}
