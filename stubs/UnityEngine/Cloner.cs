// Stand-in for the engine's Instantiate (a deep copy whose inner references point into the copy) and for the
// inspector: fields a scene or prefab would have filled get a component of the same object or tree, or a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly engine = typeof(Object).Assembly;
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) { return t.Assembly == engine; }

        /// <summary>The fields the engine would serialize, base classes first.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !IsEngineType(t)) continue;
                    yield return f;
                }
            }
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.CloneShallow();
                copy.destroyed = false;
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            GameObject root = CopyTree(src, map, order);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (parent != null)
            {
                Vector3 pos = root.transform.localPosition;
                root.transform.SetParentQuiet(parent);
                if (worldPositionStays) root.transform.position = pos;
            }
            if (!Engine.Building && root.activeInHierarchy) Engine.Activate(root);
            return map[original];
        }

        private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> order)
        {
            var g = new GameObject(src.name, false, src.transform.GetType());
            g.layer = src.layer; g.tag = src.tag; g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            order.Add(g);
            Transform st = src.transform, dt = g.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr) { dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; }
            map[st] = dt;
            foreach (var c in src.components.Skip(1).Where(c => !c.destroyed))
            {
                Component nc;
                if (IsEngineType(c.GetType()))
                {
                    nc = (Component)c.CloneShallow();
                    nc.destroyed = false;
                    if (nc is MonoBehaviour nm) { nm.awoken = false; nm.started = false; }
                }
                else nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObject = g;
                ((Behaviour)(nc as Behaviour))?.SetEnabledQuiet((c as Behaviour)?.enabled ?? true);
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in st.children.ToList())
            {
                var cg = CopyTree(ch.gameObject, map, order);
                cg.transform.SetParentQuiet(dt);
                cg.transform.localPosition = ch.localPosition;
            }
            return g;
        }

        private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (IsEngineType(src.GetType()))
            {
                foreach (var f in src.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(src) is Object o && map.TryGetValue(o, out var m))
                        f.SetValue(dst, m);
                    else if (f.GetValue(src) is UnityEngine.Events.UnityEventBase ev)
                        f.SetValue(dst, ev.CloneFor(t => t != null && map.TryGetValue(t, out var mt) ? mt : t));
                }
                return;
            }
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, 0));
        }

        private static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null, whereas Unity gives a field of a [Serializable] class a new
            // instance in the clone.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 8) return value;
            // Only one-dimensional arrays are copied; any other array falls through and is
            // returned as is, so the clone shares it, whereas Unity does not serialize such arrays
            // and the clone keeps its own initial value.
            if (value is Array a && a.Rank == 1)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), t.GetElementType(), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) nl.Add(Copy(item, t.GetGenericArguments()[0], map, depth + 1));
                return nl;
            }
            // A struct is copied whole, with every field and without remapping Object references
            // inside it, and an object of a class without [Serializable] is shared with the
            // original, whereas Unity copies only serialized fields, remaps references into the
            // copied tree and leaves a non-serializable field at the clone's own initial value.
            if (t.IsValueType || t.GetCustomAttribute<SerializableAttribute>() == null || IsEngineType(t)) return value;
            object copy;
            try { copy = Activator.CreateInstance(t, true); } catch { return value; }
            foreach (var f in SerializedFields(t)) f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
            return copy;
        }
    }

    internal static class Wiring
    {
        /// <summary>Fields the scene or prefab leaves empty on purpose: the code sets them at run time.</summary>
        internal static readonly HashSet<(Component, string)> Empty = new HashSet<(Component, string)>();

        /// <summary>Fills a game component's null inspector fields the way its scene or prefab would have.</summary>
        public static void Fill(Component c, List<GameObject> roots, int depth = 0)
        {
            if (c is null || Cloner.IsEngineType(c.GetType()) || depth > 3) return;
            foreach (var f in Cloner.SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                if (f.GetCustomAttribute<HideInInspector>() != null || Cloner.IsEngineType(f.DeclaringType) || Empty.Contains((c, f.Name))) continue;
                if (f.GetValue(c) == null && ft.IsClass && !ft.IsAbstract && ft.GetCustomAttribute<SerializableAttribute>() != null
                    && !typeof(Object).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(ft));
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((f.GetValue(c) as Object) is null) f.SetValue(c, Find(c, ft, f.Name, roots, depth));
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(Object).IsAssignableFrom(ft.GetElementType()) && f.GetValue(c) is Array a)
                {
                    for (int i = 0; i < a.Length; i++)
                        if ((a.GetValue(i) as Object) is null) a.SetValue(Find(c, ft.GetElementType(), f.Name + i, roots, depth), i);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                         && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0]) && f.GetValue(c) is IList l)
                {
                    for (int i = 0; i < l.Count; i++)
                        if ((l[i] as Object) is null) l[i] = Find(c, ft.GetGenericArguments()[0], f.Name + i, roots, depth);
                }
            }
        }

        private static Object Find(Component owner, Type type, string name, List<GameObject> roots, int depth)
        {
            if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && type != typeof(RectTransform))
            {
                var same = owner.gameObject.GetComponent(type);
                if (same != null) return same;
                Type engineBase = type;
                while (!Cloner.IsEngineType(engineBase)) engineBase = engineBase.BaseType;
                if (engineBase == typeof(MonoBehaviour))
                    foreach (var r in roots)
                    {
                        var found = r.GetComponentsInChildren<Component>(true).FirstOrDefault(x => type.IsInstanceOfType(x));
                        if (found != null) return found;
                    }
            }
            // When no match is found, a new child object carrying the asked type is made under the
            // owner, so the field is filled rather than left null, except for abstract types,
            // whereas in Unity an unassigned reference stays null.
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
            {
                if (type.IsAbstract) return null;
                var g = new GameObject(name, owner.gameObject.isTemplate, type == typeof(RectTransform) ? typeof(RectTransform) : null);
                g.layer = owner.gameObject.layer;
                g.transform.SetParentQuiet(owner.transform);
                if (type == typeof(GameObject)) return g;
                var comp = g.AddComponent(type);
                foreach (var gc in g.components.ToList()) Fill(gc, roots, depth + 1);
                return comp;
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
