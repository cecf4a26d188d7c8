using UnityEngine;

namespace AlsaZo
{
    /// <summary>
    /// Base of a behaviour that has one instance. Instance finds or creates it on first access;
    /// HasInstance never creates one. A destroyed instance counts as gone.
    /// </summary>
    public class SingletonMonobehaviour<T> : MonoBehaviour where T : SingletonMonobehaviour<T>
    {
        static T s_Instance;

        public static T Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<T>();
                    if (s_Instance == null)
                    {
                        s_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return s_Instance;
            }
        }

        public static bool HasInstance()
        {
            return s_Instance != null;
        }

        protected virtual void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = (T)this;
            }
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }
    }
}
