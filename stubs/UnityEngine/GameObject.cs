// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour (the engine can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NoCopy] internal readonly List<Component> comps = new List<Component>();
        [NoCopy] internal bool activeSelfValue = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            LiveObjects.objects.Add(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = comps.Count > 0 ? transform : null; t != null; t = t.parentT)
                    if (!t.go.activeSelfValue) return false;
                return !destroyed;
            }
        }

        /// <summary>Awake/OnEnable (on activation) or OnDisable (on deactivation) run for the whole subtree.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            LiveObjects.ActiveChanged(this, before);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            c.name = name;
            comps.Add(c);
            if (c is MonoBehaviour mb) LiveObjects.behaviours.Add(mb);
            if (c is Collider2D col) LiveObjects.colliders.Add(col);
            if (c is Rigidbody2D rb) LiveObjects.bodies.Add(rb);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (activeInHierarchy) LiveObjects.Wake(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var c in LiveObjects.Subtree(this, includeInactive)) if (c is T t) return t;
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return LiveObjects.Subtree(this, includeInactive).OfType<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return LiveObjects.Subtree(this, includeInactive).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class Component : Object
    {
        [NoCopy] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name
        {
            get { return go == null ? base.name : go.name; }
            set { if (go == null) base.name = value; else go.name = value; }
        }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        /// <summary>On a MonoBehaviour of an active object, switching runs OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && go != null && !destroyed && go.activeInHierarchy && mb.awoken)
                {
                    if (value) LiveObjects.Enable(mb); else LiveObjects.Disable(mb);
                }
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NoCopy] internal bool awoken, enableCalled, started;

        /// <summary>Runs the first step at once; does nothing on an inactive object (as Unity, which logs an error).</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }

        /// <summary>Calls the parameterless method (any visibility, base classes too) after `time` scaled seconds.</summary>
        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return EngineLoop.IsInvoking(this, methodName); }
    }

    /// <summary>The live-object registry and the lifecycle (Awake, OnEnable, OnDisable, OnDestroy).</summary>
    internal static class LiveObjects
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();

        /// <summary>Components of the subtree, depth-first, self first; inactive objects skipped unless asked.</summary>
        internal static IEnumerable<Component> Subtree(GameObject root, bool includeInactive)
        {
            foreach (var g in Objects(root))
                if (includeInactive || g.activeInHierarchy)
                    foreach (var c in g.comps.ToArray()) if (!c.destroyed) yield return c;
        }

        internal static IEnumerable<GameObject> Objects(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                foreach (var g in Objects(child.go)) yield return g;
        }

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
                return AssetLoader.Loaded().Where(type.IsInstanceOfType);
            var gos = objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).ToList();
            // Asking for Object gives only the GameObjects here, while Unity's
            // FindObjectsOfType(typeof(Object)) also returns their components.
            if (type == typeof(GameObject) || type == typeof(Object)) return gos;
            return gos.SelectMany(g => g.comps).Where(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        /// <summary>Called after activeSelf or the parent changed.</summary>
        internal static void ActiveChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Wake(g); else Sleep(g);
        }

        /// <summary>Awake (once) and OnEnable for every behaviour of the active part of the subtree.</summary>
        internal static void Wake(GameObject root)
        {
            foreach (var g in Objects(root).ToList())
                foreach (var c in g.comps.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || !g.activeInHierarchy) continue;
                    if (!mb.awoken)
                    {
                        mb.awoken = true;
                        Messages.Send(mb, "Awake");
                        if (!mb.started) pendingStart.Add(mb);
                    }
                    if (mb.m_Enabled && g.activeInHierarchy && !mb.destroyed) Enable(mb);
                }
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enableCalled) return;
            mb.enableCalled = true;
            Messages.Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Messages.Send(mb, "OnDisable");
        }

        /// <summary>OnDisable for every enabled behaviour of the subtree; their coroutines stop.</summary>
        internal static void Sleep(GameObject root)
        {
            foreach (var g in Objects(root).ToList())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Disable(mb);
                    }
        }

        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject, subtree included. Unity
        /// instead refuses to destroy a Transform component and logs an error asking for the
        /// GameObject to be destroyed.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o)) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Sleep(g);
                foreach (var x in Objects(g).ToList())
                    foreach (var c in x.comps.ToArray()) Kill(c);
                var t = g.transform;
                if (t.parentT != null) t.parentT.children.Remove(t);
                t.parentT = null;
                foreach (var x in Objects(g).ToList()) { x.destroyed = true; objects.Remove(x); }
            }
            else if (o is Transform tr) DestroyNow(tr.go);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb);
                Kill(c);
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                EngineLoop.CancelInvoke(mb, null);
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            if (c is Collider2D col) colliders.Remove(col);
            if (c is Rigidbody2D rb) bodies.Remove(rb);
            c.destroyed = true;
        }

        /// <summary>Forgets every object without sending any message.</summary>
        internal static void Clear()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); pendingStart.Clear();
        }
    }

    /// <summary>Unity messages: methods found by name (any visibility, searched up the class hierarchy).</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>The parameterless (argc 0) or argc-parameter method of that name, most derived first.</summary>
        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
            return cache[key] = m;
        }

        /// <summary>Calls the message if the behaviour has it; an exception is logged (as Unity does) and kept in EngineLoop.Errors.</summary>
        internal static bool Send(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null && args.Length > 0) { m = Find(target.GetType(), name, 0); args = new object[0]; }
            if (m == null) return false;
            Call(target, m, args);
            return true;
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException ?? e); }
        }
    }
}
