using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab, kept under this object and reused: Spawn hands out an active copy
/// (a despawned one first), Despawn deactivates it for the next Spawn. Reused copies keep their
/// state.
/// </summary>
public class PrefabPool : MonoBehaviour
{
    public GameObject prefab;

    private readonly List<GameObject> spawned = new List<GameObject>();
    private readonly Stack<GameObject> idle = new Stack<GameObject>();

    public T Spawn<T>() where T : Component
    {
        GameObject instance = null;
        while (instance == null && this.idle.Count > 0)
        {
            instance = this.idle.Pop();
        }
        if (instance == null) instance = Instantiate(this.prefab, this.transform);
        instance.SetActive(true);
        this.spawned.Add(instance);
        return instance.GetComponent<T>();
    }

    /// <summary>
    /// Deactivates a copy this pool spawned; anything else is ignored.
    /// </summary>
    public void Despawn<T>(T item) where T : Component
    {
        GameObject instance = item.gameObject;
        if (!this.spawned.Remove(instance)) return;
        instance.SetActive(false);
        this.idle.Push(instance);
    }

    public void DespawnAll()
    {
        foreach (GameObject instance in this.spawned.ToArray())
        {
            if (instance != null) this.Despawn(instance.transform);
        }
        this.spawned.Clear();
    }
}
