/*
 * Lazy singleton for MonoBehaviour types. On first access to Instance it reuses a component of
 * type T found in the scene, or creates a new GameObject carrying one and keeps it across scene
 * loads. Static fields live per closed generic type, so each T has its own instance and quit flag.
 * Once OnApplicationQuit runs, Instance returns null.
 */
using UnityEngine;

namespace SDK
{
    public class SDKSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static object _lock = new object();
        private static bool applicationIsQuitting = false;

        public static bool HasInstance { get { return _instance != null; } }

        public static T Instance
        {
            get
            {
                // Once the application is quitting, Instance returns null instead of recreating it.
                if (applicationIsQuitting)
                {
                    return null;
                }

                // The lock makes the null check and the creation one step, so two callers cannot
                // both create an instance.
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = (T)FindObjectOfType(typeof(T));

                        // With several copies present, the one FindObjectOfType returned is kept
                        // without logging, and the others stay in the scene.
                        if (FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            return _instance;
                        }

                        if (_instance == null)
                        {
                            // The new object is named with typeof(T).ToString(), which includes
                            // T's namespace.
                            GameObject singleton = new GameObject();
                            _instance = singleton.AddComponent<T>();
                            singleton.name = typeof(T).ToString();

                            // Only a created object is made persistent; one found in the scene
                            // keeps its own lifetime.
                            DontDestroyOnLoad(singleton);
                        }
                        else
                        {
                            Debug.Log("[Singleton] Using instance already created: " + _instance.gameObject.name);
                        }
                    }

                    return _instance;
                }
            }
        }
    
        /// <summary>
        /// Set only on quitting, so a copy destroyed during play does not stop later lookups.
        /// </summary>
        public void OnApplicationQuit()
        {
            applicationIsQuitting = true;
        }

        /// <summary>
        /// Empty virtual hook for subclasses to override.
        /// </summary>
        public virtual void Init()
        {
        }
    }
}
