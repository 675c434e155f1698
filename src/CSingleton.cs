using UnityEngine;

/// <summary>
/// Lazy singleton. It finds a T already in the scene or creates a GameObject for one. Each T has
/// its own static fields.
/// </summary>
public class CSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Send a message to all monobehaviour in the scene - tell it we are quit and should not create a new one
    /// </summary>
    /// 
    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;

    public static bool HasInstance { 
        get {
            return _instance != null;
        }
    }

    public static T Instance
    {
        get
        {
            // Once the application is quitting, Instance returns null, so callers during shutdown
            // must handle null.
            if (applicationIsQuitting)
            {
                Debug.LogWarning("[Singleton] Instance '" + typeof(T) + "' already destroyed on application quit. " +
                    "Won't create again - returning null.");
                return null;
            } 

            // The lock serialises lookup and creation.
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    // With more than one T in the scene, this logs an error and returns the first
                    // one found.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Debug.LogError("[Singleton] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopening the scene might fix it.");
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        
                        singleton.name = typeof(T).ToString();

                        // Only instances created here survive scene loads; one found in the scene
                        // is left as it is.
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
    /// Only quitting sets the flag; a copy destroyed during play, as on a scene unload, does not.
    /// </summary>
    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }

    /// <summary>
    /// Not called automatically. CGameManager calls Init on the managers it starts.
    /// </summary>
    public virtual void Init()
    {

    }
}
