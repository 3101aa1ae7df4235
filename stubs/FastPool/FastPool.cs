// Stand-in for the FastPool object pooling plugin (FastPoolManager, FastPool): pools keyed by id or by
// prefab that really spawn (reusing a despawned clone or instantiating the prefab) and despawn
// (deactivate and keep for reuse, without reparenting).
using System.Collections.Generic;
using UnityEngine;

public class FastPoolManager : MonoBehaviour
{
    static readonly Dictionary<int, FastPool> pools = new Dictionary<int, FastPool>();

    /// <summary>The pool of that id. An unknown id gets a new pool when createIfNotExists (it can spawn only
    /// once it has a prefab: given here or by a later call), else null. A prefab given for a pool that has
    /// none becomes its prefab.</summary>
    public static FastPool GetPool(int id, GameObject prefab = null, bool createIfNotExists = true)
    {
        FastPool pool;
        if (!pools.TryGetValue(id, out pool))
        {
            if (!createIfNotExists) return null;
            pools[id] = pool = new FastPool(id);
        }
        if (pool.prefab == null && prefab != null) pool.prefab = prefab;
        return pool;
    }

    /// <summary>The pool of that prefab (keyed by its instance id).</summary>
    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = true)
    {
        if (prefab == null) return null;
        return GetPool(prefab.GetInstanceID(), prefab, createIfNotExists);
    }

    static FastPoolManager() { EngineLoop.OnReset += Reset; }

    /// <summary>Forgets every pool (fresh scene; also runs on EngineLoop.OnReset).</summary>
    public static void Reset() { pools.Clear(); }
}

public class FastPool
{
    public readonly int ID;
    public GameObject prefab;
    readonly List<GameObject> cache = new List<GameObject>();

    public FastPool(int id) { ID = id; }

    /// <summary>Despawned clones waiting for reuse.</summary>
    public int Cached { get { cache.RemoveAll(g => g == null); return cache.Count; } }

    /// <summary>Reuses a despawned clone (OnEnable runs again, Awake/Start do not) or clones the prefab;
    /// null when there is neither.</summary>
    public GameObject FastInstantiate(Transform parent = null)
    {
        GameObject go = null;
        while (go == null && cache.Count > 0)
        {
            go = cache[cache.Count - 1];
            cache.RemoveAt(cache.Count - 1);
        }
        if (go == null)
        {
            if (prefab == null) return null;
            go = Object.Instantiate(prefab);
        }
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(true);
        return go;
    }

    public T FastInstantiate<T>(Transform parent = null) where T : Component
    {
        var go = FastInstantiate(parent);
        return go == null ? null : go.GetComponent<T>();
    }

    /// <summary>Deactivates the object and keeps it for reuse; it stays under its parent.</summary>
    public void FastDestroy(GameObject sceneObject)
    {
        if (sceneObject == null) return;
        sceneObject.SetActive(false);
        if (!cache.Contains(sceneObject)) cache.Add(sceneObject);
    }
}
