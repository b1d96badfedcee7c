// Stand-in for the engine's player loop: object registry, messages, frames, Invoke, destruction and scene loads.
// The host drives it through the public members of Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        /// <summary>Every object of the running scenes, prefab templates left out.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return Live; } }
        private static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static float fixedAccum;
        /// <summary>A quit asked for during a frame takes effect when that frame ends, as on a device.</summary>
        private static bool inFrame, quitAtFrameEnd;

        private class InvokeEntry { public MonoBehaviour target; public string method; public float at; }

        /// <summary>While true, new objects take no messages: the host builds a scene, then calls EndBuild.</summary>
        public static bool Building { get; private set; }
        private static int buildFrom;

        /// <summary>Builds scene i: set by the host, run by SceneManager.LoadScene.</summary>
        public static Action<int> SceneBuilder;
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject g) { Live.Add(g); }

        public static void BeginBuild() { Building = true; buildFrom = Live.Count; }

        /// <summary>The field stays empty, as the scene left it: the code sets it at run time.</summary>
        public static void LeaveEmpty(Component c, string field) { Wiring.Empty.Add((c, field)); }

        /// <summary>Fills the inspector fields of what was built, then wakes it as a scene load does.</summary>
        public static void EndBuild()
        {
            var built = Live.Skip(buildFrom).ToList();
            var roots = built.Select(g => g.transform.root.gameObject).Distinct().ToList();
            foreach (var g in built.ToList()) foreach (var c in g.components.ToList()) Wiring.Fill(c, roots);
            Wiring.Empty.Clear();
            Building = false;
            var all = Live.Skip(buildFrom).ToList();
            foreach (var g in all)
                if (g.activeInHierarchy)
                    foreach (var c in g.components.OfType<MonoBehaviour>().ToList()) Wake(c);
            foreach (var g in all)
                if (g.activeInHierarchy)
                    foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
                        if (c.enabled && !c.destroyed) Messages.Send(c, "OnEnable");
        }

        private static void Wake(MonoBehaviour c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Messages.Send(c, "Awake");
            if (!c.started) toStart.Add(c);
        }

        /// <summary>A component added at run time.</summary>
        internal static void Created(Component c)
        {
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
            {
                Wake(mb);
                if (mb.enabled && !mb.destroyed) Messages.Send(mb, "OnEnable");
            }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            Wake(mb);
            Messages.Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject g)
        {
            var list = g.GetComponentsInChildren<MonoBehaviour>(false);
            foreach (var c in list) Wake(c);
            foreach (var c in list) if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Messages.Send(c, "OnEnable");
        }

        internal static void Deactivate(GameObject g)
        {
            var list = new List<MonoBehaviour>();
            CollectAll(g, list);
            foreach (var c in list) if (c.enabled && c.awoken && !c.destroyed) Messages.Send(c, "OnDisable");
        }

        private static void CollectAll(GameObject g, List<MonoBehaviour> list)
        {
            if (!g.activeSelf) return;
            list.AddRange(g.components.OfType<MonoBehaviour>());
            foreach (var ch in g.transform.children.ToArray()) CollectAll(ch.gameObject, list);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed) return;
            toDestroy.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (active && c.enabled && c.awoken) Messages.Send(c, "OnDisable");
                    if (c.awoken) Messages.Send(c, "OnDestroy");
                    c.destroyed = true;
                }
                foreach (var c in g.components) c.destroyed = true;
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                g.destroyed = true;
                Live.Remove(g);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.gameObject.activeInHierarchy && mb.enabled && mb.awoken) Messages.Send(mb, "OnDisable");
                    if (mb.awoken) Messages.Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new InvokeEntry { target = mb, method = method, at = Time.time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == mb && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.target == mb && i.method == method);
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return Live.ToList().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(c => c.enabled && !c.destroyed && c.awoken);
        }

        private static void Call(string message)
        {
            foreach (var c in Running().ToList())
                if (c.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Messages.Send(c, message);
        }

        private static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                var list = toStart.ToList();
                toStart.Clear();
                foreach (var c in list)
                {
                    if (c.destroyed || c.started) continue;
                    if (!c.enabled || !c.gameObject.activeInHierarchy) { toStart.Add(c); continue; }
                    c.started = true;
                    Messages.Send(c, "Start");
                }
                if (toStart.All(c => !c.enabled || !c.gameObject.activeInHierarchy)) break;
            }
        }

        /// <summary>One frame of 0.02 s game time: fixed steps, pointer messages, Update, Invoke, LateUpdate, destruction.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            inFrame = true;
            RunStarts();
            fixedAccum += Time.fixedDeltaTime * Time.timeScale;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.inFixed = true;
                Call("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            Input.SendMouseMessages();
            RunStarts();
            Call("Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time + 1e-5f).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.target == null) continue;
                var m = Messages.Find(inv.target.GetType(), inv.method);
                if (m != null) Messages.Call(inv.target, m, null);
            }
            Call("LateUpdate");
            foreach (var d in toDestroy.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            invokes.RemoveAll(i => i.target == null);
            Input.EndFrame();
            inFrame = false;
            if (quitAtFrameEnd) Quit();
            if (!QuitRequested && pendingScene >= 0 && Time.realtimeSinceStartup >= pendingAt - 1e-5f) { int i = pendingScene; pendingScene = -1; DoLoadScene(i); }
        }

        /// <summary>Runs frames for the given seconds of game time (unscaled frames of 0.02 s).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        private static int pendingScene = -1;
        private static float pendingAt;
        /// <summary>How long a scene load takes, in frames' real time; the old scene runs on meanwhile.</summary>
        public static float SceneLoadSeconds;

        internal static void LoadScene(int index) { pendingScene = index; pendingAt = Time.realtimeSinceStartup + SceneLoadSeconds; }

        private static void DoLoadScene(int index)
        {
            foreach (var g in Live.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(g);
            toDestroy.RemoveAll(d => d.obj == null);
            SceneBuilder?.Invoke(index);
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            if (inFrame) { quitAtFrameEnd = true; return; }
            foreach (var c in Running().ToList()) Messages.Send(c, "OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Forgets every object and setting, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            Building = false;
            foreach (var g in Live.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            Live.Clear(); toStart.Clear(); toDestroy.Clear(); invokes.Clear();
            fixedAccum = 0; pendingScene = -1; QuitRequested = false; Building = false; inFrame = false; quitAtFrameEnd = false;
            Time.Reset(); Input.Reset(); Random.Reseed(); Physics2D.Reset(); PlayerPrefs.Reload(); Resources.Reset();
            Camera.mainCamera = null;
        }
    }
}
