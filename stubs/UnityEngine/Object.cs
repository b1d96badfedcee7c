// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId = 1;
        private int id = nextId++;
        internal bool destroyed;
        private string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other is null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.id = nextId++; return o; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var o = (T)Cloner.Instantiate(original, null, false);
            Transform t = o is GameObject g ? g.transform : o is Component c ? c.transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        /// <summary>
        /// Unity accepts only root objects here. This stub instead marks the root of whatever
        /// hierarchy the target sits in, so the whole tree is kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keep;
        /// <summary>True for prefab templates loaded from Resources: they take no messages.</summary>
        internal bool isTemplate;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (var t in types) AddComponent(t);
        }
        internal GameObject(string name, bool template, Type transformType = null)
        {
            this.name = name;
            isTemplate = template;
            var tr = (Transform)Activator.CreateInstance(transformType ?? typeof(Transform));
            tr.gameObject = this;
            components.Add(tr);
            if (!template) Engine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (isTemplate || Engine.Building) return;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was && !activeInHierarchy) Engine.Deactivate(this);
        }


        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in r.Types)
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            if (!isTemplate && !Engine.Building) Engine.Created(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        private static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy && !g.isTemplate) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var ch in g.transform.children.ToArray()) Collect(ch.gameObject, inactive, list);
        }
        /// <summary>
        /// The walk climbs through inactive objects too, where Unity's overload without
        /// includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                var m = Messages.Find(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                Messages.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            return Engine.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && gameObject != null && !gameObject.isTemplate && !Engine.Building && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Enable(mb); else Messages.Send(mb, "OnDisable");
                }
            }
        }
        internal void SetEnabledQuiet(bool value) { enabledFlag = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }

    /// <summary>Finds and calls the engine's messages by name, private ones too.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            cache[key] = m;
            return m;
        }

        public static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return false;
            Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            return true;
        }

        public static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(mb, args);
                // An enumerator result is stepped to its end within this call, so each yield
                // returns at once and waits for nothing. Unity runs event functions such as Start
                // that return IEnumerator as coroutines over frames. Results that are
                // IEnumerable<float> are not stepped.
                if (r is System.Collections.IEnumerator e && !(r is IEnumerable<float>)) { while (e.MoveNext()) { } }
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }
    }
}
