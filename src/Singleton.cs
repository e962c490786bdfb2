using UnityEngine;

/// <summary>
/// Generic scene singleton: the instance is found lazily in the scene and never created, so one
/// must already exist.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // Protected reference to the singleton object
    protected static T instance;

    /// <summary>
    /// Static property to determine if there is a Singleton object without instantiating one
    /// </summary>
    public static bool Exists
    {
        get
        {
            // Caches the scene lookup so later calls skip FindObjectOfType, which searches the
            // whole scene.
            if (instance == null)
                instance = (T)FindObjectOfType(typeof(T));
            return instance != null;
        }
    }

    /// <summary>
    /// Static property to instantiate and access the Singleton instance
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // The lookup happens only while the cache is null, so a destroyed instance is
                // searched for again on the next access.
                instance = (T)FindObjectOfType(typeof(T));
                // Logs an error and still returns null, so callers must handle a missing instance.
                if (instance == null)
                    Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
            }
            return instance;
        }
    }
}
