using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AlsaZo.Pooling {
/// <summary>
/// The pool manager holds pools and manages requests through the pool system. It will be created automatically the first time it is accessed
/// and can be called from anywhere using: PoolManager.Instance;
/// </summary>
[AddComponentMenu("")]
public class PoolManager : SingletonMonobehaviour<PoolManager> {

    /// <summary>
    /// Keyed by prefab; each stack holds idle instances waiting to be reused.
    /// </summary>
    internal Dictionary<GameObject, Stack<GameObject>> Pooled_Instance  = new Dictionary<GameObject, Stack<GameObject>>();
    /// <summary>
    /// Keyed by instance rather than by prefab.
    /// </summary>
    internal Dictionary<GameObject, GameObject>        Active_Instance  = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Destory all the pooling Instance of all the Pool, call this when switching scene is highly recommand
    /// </summary>
    /// <param name="DestroyPooledInstance">If true, PoolManager will call PEUtils.Destroy to destroy all pooled instance</param>
    internal void ClearPool(bool DestroyPooledInstance = true) {
        if (DestroyPooledInstance) {
            foreach (var pool in Pooled_Instance.Values) {
                foreach (var instance in pool) {
                    // Skips pooled instances already destroyed elsewhere, which Unity's overloaded
                    // null comparison reports as null.
                    if (instance != null) {
                        PEUtils.Destroy(instance);
                    }
                }
            }
            // Instances still in use are destroyed as well, not only the idle ones.
            foreach (var activeInstance in Active_Instance.Keys) {
                PEUtils.Destroy(activeInstance);
            }
            Pooled_Instance.Clear();
            Active_Instance.Clear();
        }
        else {
            // Only drops the references; every instance stays alive in the scene.
            Pooled_Instance.Clear();
            Active_Instance.Clear();
        }
    }

    /// <summary>
    /// Destory all the pooling instance of the specific prefab
    /// </summary>
    /// <param name="Prefab"></param>
    /// <param name="DestroyPooledInstance">If true, PoolManager will call PEUtils.Destroy to destroy corresponding pooled instance</param>
    internal void ClearPool(GameObject Prefab, bool DestroyPooledInstance = true) {
        Stack<GameObject> pool;
        if (Pooled_Instance.TryGetValue(Prefab, out pool)) {
            if (pool.Count > 0) {
                foreach (var pooledInstance in pool) {
                    if (pooledInstance != null) {
                        Active_Instance.Remove(pooledInstance);
                        if (DestroyPooledInstance) {
                            PEUtils.Destroy(pooledInstance);
                        }
                    }
                }
                // The emptied stack stays registered under the prefab, so later lookups still find
                // it.
                pool.Clear();
            }
        }
    }
}
}
