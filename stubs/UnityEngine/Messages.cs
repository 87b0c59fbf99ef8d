// Stand-in for the engine's message dispatch: finds Awake, Update, OnDestroy and the other
// messages by name, private methods included, and logs what they throw as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(Flags))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1 && !method.ContainsGenericParameters)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static bool Has(object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name);
            return method != null && method.GetParameters().Length == 0;
        }

        internal static void Send(object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null || method.GetParameters().Length != 0) return;
            Invoke(target, method, null);
        }

        internal static bool SendWithValue(object target, string name, object value)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            Invoke(target, method, parameters.Length == 0 ? null : new[] { value });
            return true;
        }

        private static void Invoke(object target, MethodInfo method, object[] arguments)
        {
            try
            {
                object result = method.Invoke(target, arguments);
                if (result is IEnumerator routine && target is MonoBehaviour behaviour)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
