// Stand-in for Unity's Instantiate (serialized-object cloning) (the engine can't be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // reading the [Serializable]/[NonSerialized] marks, as Unity does

namespace UnityEngine
{
    /// <summary>Which fields Unity would serialize, and the field list the stand-in copies.</summary>
    internal static class Serialized
    {
        internal static readonly Assembly Engine = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, bool), FieldInfo[]> cache = new Dictionary<(Type, bool), FieldInfo[]>();

        /// <summary>Public or [SerializeField], not static/readonly/const/[NonSerialized], of a type Unity can serialize.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && CanSerialize(f.FieldType);
        }

        internal static bool CanSerialize(Type t)
        {
            // Any value type counts as serializable here, while Unity skips fields of custom
            // structs not marked [Serializable]. Such a field keeps its value in this clone but is
            // left at its default by Unity.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && CanSerialize(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && Marked(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>Fields to copy: for the stand-ins' own types every field but engine bookkeeping,
        /// for the game's types the ones Unity serializes.</summary>
        internal static FieldInfo[] Fields(Type type, bool gameOnly)
        {
            if (cache.TryGetValue((type, gameOnly), out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                {
                    bool engine = t.Assembly == Engine;
                    if (engine ? !gameOnly && !f.IsDefined(typeof(NoCopyAttribute), false) : IsSerialized(f)) list.Add(f);
                }
            return cache[(type, gameOnly)] = list.ToArray();
        }

        /// <summary>[Serializable]</summary>
        internal static bool Marked(Type t) { return (t.Attributes & TypeAttributes.Serializable) != 0; }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    /// <summary>Deep clone of a GameObject tree (objects, components, field values); references inside the
    /// original tree point at the clone's parts, others stay shared. Lists, arrays and [Serializable]
    /// classes are copied; UnityEvent listeners on in-tree targets are re-pointed.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
        {
            if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Serialized.New(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).gameObject;
            var root = Build(src, map);
            foreach (var kv in map.ToList())
                if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            root.name = src.name + "(Clone)";
            var t = root.transform;
            Vector3 worldPos = src.transform.position; Quaternion worldRot = src.transform.rotation;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || stays) { t.position = worldPos; t.rotation = worldRot; }
            if (root.activeInHierarchy) LiveObjects.Wake(root);
            return map[original];
        }

        /// <summary>New objects and empty components mirroring the tree (no messages yet).</summary>
        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            g.activeSelfValue = src.activeSelfValue;
            map[src] = g;
            if (src.transform is RectTransform) g.transform.ReplaceWith(new RectTransform());
            map[src.transform] = g.transform;
            foreach (var c in src.comps.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Serialized.New(c.GetType());
                g.Attach(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cg = Build(child.go, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized.Fields(from.GetType(), false)) f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // Delegates are copied and re-pointed to the clone where their target is in the tree.
            // Unity serializes no delegates, so listeners added at run time are not carried over
            // to its clones.
            if (v is Delegate d) return Repoint(d, map);
            var t = v.GetType();
            // Past eight levels of nesting the value is shared with the original instead of
            // copied, while Unity never shares a serialized plain class between original and
            // clone.
            if (depth > 8) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (v is IList list && t.IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in list) r.Add(Copy(x, map, depth + 1));
                return r;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) r[Copy(e.Key, map, depth + 1)] = Copy(e.Value, map, depth + 1);
                return r;
            }
            if (!Serialized.Marked(t)) return v;
            var copy = Serialized.New(t);
            foreach (var f in Serialized.Fields(t, false)) f.SetValue(copy, Copy(f.GetValue(v), map, depth + 1));
            return copy;
        }

        static Delegate Repoint(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (var part in d.GetInvocationList())
            {
                var p = part.Target is Object o && map.TryGetValue(o, out var m) ? Delegate.CreateDelegate(part.GetType(), m, part.Method) : part;
                result = Delegate.Combine(result, p);
            }
            return result;
        }
    }
}
