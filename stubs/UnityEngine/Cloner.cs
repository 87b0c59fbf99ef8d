// Stand-in for Unity's Instantiate copy: a new hierarchy whose components are new instances
// holding copies of only the serialized fields; references into the copied hierarchy point at the
// copy, and everything Unity does not serialize starts fresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copy, new Dictionary<Object, Object>(), 0);
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyHierarchy(source, map, true);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && from.GetType() != typeof(Transform))
                {
                    if (from is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
                    CopyFields(from, pair.Value, map, 0);
                    if (pair.Value is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
                }
            }
            root.name = source.name + "(Clone)";
            Transform rootTransform = root.transform;
            if (position.HasValue)
            {
                rootTransform.SetParent(parent, false);
                rootTransform.position = position.Value;
                rootTransform.rotation = rotation.Value;
            }
            else if (parent != null && worldSpace)
            {
                rootTransform.localPosition = source.transform.position;
                rootTransform.localRotation = source.transform.rotation;
                rootTransform.localScale = source.transform.lossyScale;
                rootTransform.SetParent(parent, true);
            }
            else
            {
                rootTransform.SetParent(parent, false);
            }
            if (source.activeSelf) root.SetActive(true);
            return map[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map, bool isRoot)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.layer = source.layer;
            copy.tag = source.tag;
            foreach (Component component in source.components)
            {
                if (component.isDestroyed) continue;
                if (component is Transform transform)
                {
                    Transform copyTransform = component.GetType() == typeof(Transform) ? copy.transform : (Transform)copy.AddComponent(component.GetType());
                    copyTransform.localPosition = transform.localPosition;
                    copyTransform.localRotation = transform.localRotation;
                    copyTransform.localScale = transform.localScale;
                    map[component] = copyTransform;
                    continue;
                }
                var created = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.AddCreated(created);
                if (component is Behaviour behaviour) ((Behaviour)created).enabled = behaviour.enabled;
                map[component] = created;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyHierarchy(child.gameObject, map, false);
                childCopy.transform.SetParent(copy.transform, false);
            }
            if (!isRoot) copy.SetActiveSilently(source.activeSelf);
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(FieldFlags))
                {
                    if (!IsSerializedField(field)) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), field.FieldType, map, depth));
                }
            }
        }

        private static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized) return false;
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && IsElementType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(type.GetGenericArguments()[0]);
            return IsElementType(type);
        }

        private static bool IsElementType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsGenericType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.Namespace == "UnityEngine" && type.IsValueType) return true;
            return type.IsSerializable;
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var obj = value as Object;
                if (ReferenceEquals(obj, null)) return null;
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (type.IsArray)
            {
                if (value == null) return Array.CreateInstance(type.GetElementType(), 0);
                var source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    array.SetValue(CopyValue(source.GetValue(i), type.GetElementType(), map, depth), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                if (value != null)
                {
                    foreach (object item in (IList)value)
                    {
                        list.Add(CopyValue(item, elementType, map, depth));
                    }
                }
                return list;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return value;
            if (depth >= MaxDepth) return type.IsValueType ? value : null;
            if (type.IsValueType)
            {
                object boxed = value;
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            bool hasDefaultConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
            if (value == null && !hasDefaultConstructor) return null;
            object instance = hasDefaultConstructor ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            if (value != null) CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
