/*
 * Keeps a stack of idle Unity object instances for each prefab so spawning can reuse them instead
 * of instantiating. m_PoolsByPrefab holds the idle stack for each prefab, and m_InstanceMapping
 * links each instance created here to its prefab. Spawn pops from that stack, or instantiates and
 * records a new instance. Unspawn pushes a known instance back and destroys one it does not know.
 * Neither path changes the instance's own state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlsaZo.Pooling {

    public class ObjectPool<T> where T: UnityEngine.Object {
        //Active pool entity
        private Dictionary<T, Stack<T>>  m_PoolsByPrefab = new Dictionary<T, Stack<T>>();
        private Dictionary<T, T>         m_InstanceMapping = new Dictionary<T, T>();

        /// <summary>
        /// Returns true only when an idle instance was reused; false means a new instance was
        /// created and mapped. The first call for a prefab also registers an empty stack, so later
        /// calls take the second branch.
        /// </summary>
        private bool Get(T prefab, out T instance) {
            if (!m_PoolsByPrefab.ContainsKey(prefab)) {
                var newEntity = new Stack<T>();
                m_PoolsByPrefab.Add(prefab, newEntity);
                instance = UnityEngine.Object.Instantiate(prefab);
                m_InstanceMapping.Add(instance, prefab);
                return false;
            } else {
                var entity = m_PoolsByPrefab[prefab];
                if (entity.Count > 0) {
                    instance = entity.Pop();
                    return true;
                } else {
                    instance = UnityEngine.Object.Instantiate(prefab);
                    m_InstanceMapping.Add(instance, prefab);
                    return false;
                }
            }
        }

        /// <summary>
        /// With OnlyAddsForFirstTime true, a prefab that is already pooled is left as it is; false
        /// adds InstanceCount more instances on every call. A count of zero or less only registers
        /// an empty stack for a new prefab.
        /// </summary>
        public void InstantiatePool(T prefab, int InstanceCount, bool OnlyAddsForFirstTime = true) {
            Stack<T> pool = null;
            if (m_PoolsByPrefab.TryGetValue(prefab, out pool)) {
                if (!OnlyAddsForFirstTime) {
                    for (int i = 0; i < InstanceCount; ++i) {
                        var instance = UnityEngine.Object.Instantiate(prefab);
                        pool.Push(instance);
                        m_InstanceMapping.Add(instance, prefab);
                    }
                }
            } else {
                pool = new Stack<T>();
                m_PoolsByPrefab.Add(prefab, pool);
                for (int i = 0; i < InstanceCount; ++i) {
                    var instance = UnityEngine.Object.Instantiate(prefab);
                    pool.Push(instance);
                    m_InstanceMapping.Add(instance, prefab);     
                }
            }
        }

        public T Spawn(T prefab) {
            T instance = null;
            Get(prefab, out instance);
            return instance;
        }

        /// <summary>
        /// This overload tells the caller whether the instance came from the pool.
        /// </summary>
        public bool Spawn(T prefab, out T instance) {
            return Get(prefab, out instance);
        }

        public void Unspawn(T instance) {
            T prefab = null;
            if (m_InstanceMapping.TryGetValue(instance, out prefab)) {
                var pool = m_PoolsByPrefab[prefab];
                // This check stops a second Unspawn of the same instance from pushing it twice,
                // which would hand it out twice; it scans the stack linearly.
                if (!pool.Contains(instance)) {
                    pool.Push(instance);
                }
            } else {
                // Objects not created by this pool are destroyed rather than adopted into it.
                UnityEngine.Object.Destroy(instance);
            }
        }
    }
}
