using System.Threading;
using UnityEngine;

namespace AlsaZo.Asyncoroutine
{
    /// <summary>
    /// Hidden behaviour that runs the awaiters' coroutines and holds the main thread's context.
    /// Created on first access, from the main thread.
    /// </summary>
    public class AwaiterCoroutineer : MonoBehaviour
    {
        static AwaiterCoroutineer s_Instance;

        public SynchronizationContext SynchronizationContext { get; private set; }

        public static AwaiterCoroutineer Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("AwaiterCoroutineer") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<AwaiterCoroutineer>();
                }
                return s_Instance;
            }
        }

        void Awake()
        {
            SynchronizationContext = SynchronizationContext.Current;
        }
    }
}
