// Stand-in for the Unity engine: calls of the engine's messages (Awake, Start, Update, ...) and of methods by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (Cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; if (mi.GetParameters().Length == 0) break; }
            Cache[(type, name)] = m;
            return m;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls the method by name; an exception is logged as the engine does and doesn't stop the caller.</summary>
        internal static object Call(object target, string name, object arg, bool logMissing = false)
        {
            var m = Find(target.GetType(), name);
            if (m == null)
            {
                if (logMissing) Debug.LogError(target.GetType().Name + " has no method " + name);
                return null;
            }
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var r = m.Invoke(target, args);
                // Only Start has its returned enumerator run as a coroutine here; Unity also runs
                // some other messages, such as OnCollisionEnter, as coroutines when they return
                // one, while here that enumerator is returned unstarted.
                if (name == "Start" && r is System.Collections.IEnumerator e && target is MonoBehaviour mb) PlayerLoop.StartCoroutine(mb, e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
            catch (ArgumentException ex) { Debug.LogException(ex); return null; }
        }
    }
}
