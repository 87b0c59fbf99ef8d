using UnityEngine;

/// <summary>
/// A scene component reachable through the static I: the instance registers itself in Awake, so
/// I is null (or a destroyed object) until one has woken.
/// </summary>
public class VoSingleton<T> : MonoBehaviour where T : VoSingleton<T>
{
    public static T I { get; private set; }

    public virtual void Awake()
    {
        I = (T)this;
    }
}
