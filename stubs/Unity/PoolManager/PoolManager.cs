// Stand-in for the Path-o-logical PoolManager plug-in: pools that reuse despawned copies of the host's prefabs.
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
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // A pool is made on first use and kept across scenes.
        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (!pools.TryGetValue(key, out pool) || pool == null)
                {
                    GameObject go = new GameObject(key);
                    Object.DontDestroyOnLoad(go);
                    pool = go.AddComponent<SpawnPool>();
                    pools[key] = pool;
                }
                return pool;
            }
        }
    }

    // The copies are root objects of the scene they are spawned in; those destroyed with it are dropped.
    public sealed class SpawnPool : MonoBehaviour
    {
        private readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();
        private readonly HashSet<Transform> spawned = new HashSet<Transform>();

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabName, Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            Transform instance = null;
            foreach (KeyValuePair<Transform, string> pair in new List<KeyValuePair<Transform, string>>(prefabOf))
            {
                if (pair.Key == null)
                {
                    prefabOf.Remove(pair.Key);
                    spawned.Remove(pair.Key);
                }
                else if (instance == null && pair.Value == prefabName && !spawned.Contains(pair.Key))
                {
                    instance = pair.Key;
                }
            }
            if (instance == null)
            {
                GameObject prefab = Engine.FindPrefab(prefabName);
                if (prefab == null)
                {
                    Debug.LogError("SpawnPool " + name + ": no prefab named " + prefabName);
                    return null;
                }
                // The copy is not parented under the pool, unlike PoolManager, which by default
                // puts spawned instances under the pool's transform.
                instance = ((GameObject)Instantiate(prefab)).transform;
                prefabOf[instance] = prefabName;
            }
            spawned.Add(instance);
            instance.position = pos;
            instance.rotation = rot;
            instance.gameObject.SetActive(true);
            Engine.Send(instance.gameObject, "OnSpawned");
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (instance != null && spawned.Remove(instance))
            {
                Engine.Send(instance.gameObject, "OnDespawned");
                instance.gameObject.SetActive(false);
            }
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DespawnLater(instance, seconds));
        }

        private IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }
    }
}
