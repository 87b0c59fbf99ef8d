using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// What the editor does when the scene and its prefabs are authored: makes objects, adds
    /// components and sets their inspector fields (private ones too). Prefabs sit under an inactive
    /// root that survives scene loads, so they get no messages and their copies come out active.
    /// </summary>
    public static class Build
    {
        private static GameObject prefabRoot;

        public static GameObject Prefab(string name)
        {
            if (prefabRoot == null)
            {
                prefabRoot = new GameObject("Prefabs");
                prefabRoot.SetActive(false);
                Object.DontDestroyOnLoad(prefabRoot);
            }
            return Child(prefabRoot, name);
        }

        /// <summary>
        /// A prefab registered with Addressables under its name, and a reference to it.
        /// </summary>
        public static AssetReference Addressable(GameObject prefab)
        {
            Addressables.Register(prefab.name, prefab);
            return new AssetReference(prefab.name);
        }

        public static GameObject Root(string name)
        {
            return new GameObject(name);
        }

        public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
        {
            T component = go.GetComponent<T>() ?? go.AddComponent<T>();
            init?.Invoke(component);
            return component;
        }

        public static T Asset<T>(string name, Action<T> init = null) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            init?.Invoke(asset);
            return asset;
        }

        /// <summary>
        /// The components of type T on the prefabs made so far.
        /// </summary>
        public static T[] Prefabs<T>()
        {
            return prefabRoot == null ? new T[0] : prefabRoot.GetComponentsInChildren<T>(true);
        }

        /// <summary>
        /// Sets an inspector field by name, as the editor does, whether it is public or private.
        /// </summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? type.GetField($"<{field}>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                info.SetValue(target, value);
                return target;
            }
            throw new ArgumentException($"{target.GetType().Name} has no field {field}");
        }
    }
}
