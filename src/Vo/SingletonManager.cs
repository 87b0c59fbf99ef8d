using UnityEngine;

/// <summary>
/// A manager that is always there: I takes the one in the scene, or creates a GameObject holding
/// it on first use (and again after the old one was destroyed).
/// </summary>
public class SingletonManager<T> : MonoBehaviour where T : SingletonManager<T>
{
    private static T instance;

    public static T I
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
