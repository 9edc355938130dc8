// Stand-in for TrashMan (prime31's object pool), written from the game's calls: spawn, despawn and
// despawnAfterDelay. Pools are keyed by prefab; a despawned copy is deactivated and reused by the
// next spawn of the same prefab.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public static class TrashMan
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> pools =
        new Dictionary<GameObject, Stack<GameObject>>(ReferenceEqualityComparer.Instance);

    private static readonly Dictionary<GameObject, GameObject> prefabOfInstance =
        new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    private static readonly HashSet<GameObject> despawned = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

    /// <summary>Spawns a copy of the prefab at the prefab's own position and rotation.</summary>
    public static GameObject spawn(GameObject prefab)
    {
        return spawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    /// <summary>Spawns a copy of the prefab, reusing a despawned one when the pool has it.</summary>
    public static GameObject spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject instance = null;
        if (pools.TryGetValue(prefab, out var pool))
        {
            while (pool.Count > 0 && instance == null)
            {
                var candidate = pool.Pop();
                despawned.Remove(candidate);
                if (candidate != null)
                {
                    instance = candidate;
                }
                else
                {
                    // Destroyed while pooled (for example by a host reset): forget it.
                    prefabOfInstance.Remove(candidate);
                }
            }
        }
        if (instance == null)
        {
            instance = Object.Instantiate(prefab);
            prefabOfInstance[instance] = prefab;
        }
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);
        return instance;
    }

    /// <summary>Deactivates a spawned object and returns it to its prefab's pool.</summary>
    public static void despawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        if (!prefabOfInstance.TryGetValue(go, out var prefab))
        {
            Object.Destroy(go);
            return;
        }
        if (despawned.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        if (!pools.TryGetValue(prefab, out var pool))
        {
            pool = new Stack<GameObject>();
            pools[prefab] = pool;
        }
        pool.Push(go);
        despawned.Add(go);
    }

    /// <summary>Despawns the object after delay seconds of game time.</summary>
    public static void despawnAfterDelay(GameObject go, float delay)
    {
        DOVirtual.DelayedCall(delay, () => despawn(go), false);
    }
}
