// Stand-in for the Unity engine: what the missing scenes and prefabs would hold. A new component's null
// serialized fields (public or [SerializeField]) get blank objects: a GameObject or Component field a new
// child named after the field, an array or list an empty one, an asset (sprite, material, ...) a blank one.
// A type already being built higher on the same path is left null, and so is anything below MaxDepth levels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Blank
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly List<Type> Building = new List<Type>();
        const int MaxDepth = 8;
        static readonly List<Component> Built = new List<Component>();

        internal static Component Create(Type type, GameObject go)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && go.GetComponents(t).Length == 0 && !t.IsAbstract) go.AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            go.AttachComponent(c);
            bool top = Building.Count == 0;
            Building.Add(type);
            try { FillFields(c, go); }
            finally { Building.RemoveAt(Building.Count - 1); }
            // As a scene loads, Awake runs once every object of the built tree holds its references.
            Built.Add(c);
            // Unlike Unity's AddComponent, which runs Awake at once, Awake here waits until the
            // outermost Create returns. Built is then walked from the end, and a component made
            // for a field is added before its owner. So if A's field builds B through Create,
            // Built holds [B, A] and A wakes first.
            if (top)
            {
                var built = Built.ToArray();
                Built.Clear();
                for (int i = built.Length - 1; i >= 0; i--)
                    if (built[i].gameObject.IsLive && built[i].gameObject.activeInHierarchy && !built[i]._destroyed) PlayerLoop.Awaken(built[i]);
            }
            return c;
        }

        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        /// <summary>Fills the null serialized fields of a new object of the game's own code (the engine's own types fill themselves).</summary>
        internal static void FillFields(object obj, GameObject owner)
        {
            for (var t = obj.GetType(); t != null && t.Assembly != Engine; t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                {
                    if (!IsSerialized(f)) continue;
                    // An object field hidden from the Inspector can't have been set there: the prefab holds null.
                    if (f.IsDefined(typeof(HideInInspector), true) && typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(obj);
                    if (v is Object uo ? uo : v != null) continue;
                    object made = Make(f.FieldType, f.Name, owner, t.Assembly);
                    if (made != null) f.SetValue(obj, made);
                }
        }

        static object Make(Type ft, string name, GameObject owner, Assembly declaring)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            // An abstract engine or plug-in component (Graphic, LoopScrollRect, ...) is held by its first concrete class.
            if (ft.IsAbstract && ft.Assembly != declaring && typeof(Component).IsAssignableFrom(ft)) ft = ConcreteTypes(ft).FirstOrDefault() ?? ft;
            if (ft.IsAbstract || ft.IsInterface || ft.IsValueType || ft.ContainsGenericParameters) return null;
            if (Building.Contains(ft) || Building.Count >= MaxDepth) return null;
            if (ft == typeof(GameObject)) return Child(name, owner);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                var child = Child(name, owner);
                return typeof(Transform).IsAssignableFrom(ft) ? child.transform : child.AddComponent(ft);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                Building.Add(ft);
                try { var so = ScriptableObject.CreateInstance(ft); so.name = name; return so; }
                finally { Building.RemoveAt(Building.Count - 1); }
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (ft.GetConstructor(Type.EmptyTypes) == null) return null;
                var asset = (Object)Activator.CreateInstance(ft);
                asset.name = name;
                return asset;
            }
            bool userSerializable = ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(object).Assembly && !(ft.Namespace ?? "").StartsWith("System");
            if ((userSerializable || ft.Assembly == Engine) && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                Building.Add(ft);
                try { var o = Activator.CreateInstance(ft, true); if (ft.Assembly != Engine) FillFields(o, owner); return o; }
                finally { Building.RemoveAt(Building.Count - 1); }
            }
            return null;
        }

        static readonly Dictionary<Type, List<Type>> Concrete = new Dictionary<Type, List<Type>>();
        static int _concreteAssemblies;

        /// <summary>The concrete component classes of an abstract one (by name), standing in where a scene would hold one of them.
        /// Found again once more assemblies are loaded.</summary>
        internal static List<Type> ConcreteTypes(Type baseType)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (assemblies.Length != _concreteAssemblies) { Concrete.Clear(); _concreteAssemblies = assemblies.Length; }
            if (Concrete.TryGetValue(baseType, out var list)) return list;
            list = new List<Type>();
            foreach (var asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && !t.IsAbstract && !t.ContainsGenericParameters && baseType.IsAssignableFrom(t) && typeof(Component).IsAssignableFrom(t)) list.Add(t);
            }
            list.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return Concrete[baseType] = list;
        }

        static GameObject Child(string name, GameObject owner)
        {
            var go = new GameObject(name, true, owner == null || owner._asset);
            if (owner != null) go.transform.SetParentRaw(owner.transform);
            return go;
        }
    }

    /// <summary>Instantiate: copies a hierarchy and its components' fields, pointing references inside the copy at the copies.</summary>
    internal static class Clone
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly object Skip = new object();

        internal static Object Make(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(src, map);
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            root.name = src.name + "(Clone)";
            root.transform.SetParentRaw(parent);
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            else if (worldPositionStays && parent != null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            if (root.IsLive && root.activeInHierarchy) PlayerLoop.ActivationChanged(root, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src._blank, false) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActiveRaw(false);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            foreach (var c in src.ComponentList)
            {
                if (c is Transform || c._destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(n);
                if (c is Behaviour b) ((Behaviour)n).SetEnabledRaw(b.enabled);
                map[c] = n;
            }
            foreach (var child in src.transform.Children)
                if (!child._destroyed) CopyTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == Engine;
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsStatic || (!engine && !Blank.IsSerialized(f))) continue;
                    var v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Delegate || depth > 10) return Skip;
            var type = v.GetType();
            if (v is Array arr)
            {
                if (arr.Rank != 1) return Skip;
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CopyValue(arr.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) { var e = CopyValue(item, map, depth + 1); if (e != Skip) list.Add(e); }
                return list;
            }
            bool userSerializable = type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !(type.Namespace ?? "").StartsWith("System");
            if (!userSerializable && type.Assembly != Engine) return Skip;
            var dst = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, dst, map, depth + 1);
            return dst;
        }
    }
}
