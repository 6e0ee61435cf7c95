// Stand-in for the PathologicalGames pool manager: a SpawnPool registers itself by name on Awake and
// leaves on destroy; Spawn reuses a despawned instance of the named prefab or instantiates a new one
// and sends OnSpawned; Despawn sends OnDespawned(pool) and deactivates.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict : Dictionary<string, SpawnPool>
    {
    }

    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        /// <summary>The prefabs this pool spawns, found by their names.</summary>
        public List<Transform> prefabs = new List<Transform>();
        readonly List<Transform> spawned = new List<Transform>();
        readonly List<Transform> despawned = new List<Transform>();

        void Awake() { PoolManager.Pools[poolName] = this; }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool pool) && ReferenceEquals(pool, this)) PoolManager.Pools.Remove(poolName);
        }

        public Transform Spawn(string prefabName)
        {
            Transform inst = despawned.FirstOrDefault(t => t != null && t.name == prefabName);
            if (inst != null)
            {
                despawned.Remove(inst);
                inst.SetParent(transform, false);
                inst.localPosition = Vector3.zero;
                inst.gameObject.SetActive(true);
            }
            else
            {
                Transform prefab = prefabs.First(p => p.name == prefabName);
                inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
                inst.name = prefabName;
                inst.SetParent(transform, false);
            }
            spawned.Add(inst);
            inst.gameObject.SendMessage("OnSpawned", this);
            return inst;
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform inst = Spawn(prefabName);
            inst.position = pos;
            inst.localRotation = rot;
            return inst;
        }

        public bool IsSpawned(Transform instance) { return spawned.Contains(instance); }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance)) return;
            despawned.Add(instance);
            instance.gameObject.SendMessage("OnDespawned", this);
            instance.gameObject.SetActive(false);
        }
    }
}
