// Stand-in for Unity's Object, ScriptableObject, the inspector attributes and UnassignedReferenceException
// (the engine can't be had here).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Marks engine bookkeeping that Instantiate must not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCopyAttribute : Attribute { }

    public class Object
    {
        static int lastId;
        [NoCopy] internal int id = ++lastId;
        [NoCopy] internal bool destroyed;
        [NoCopy] string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return id; }

        internal static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        /// <summary>Unity's null check: a destroyed object equals null.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool dx = Dead(x), dy = Dead(y);
            return dx || dy ? dx && dy : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        /// <summary>Destroyed at the end of the current frame (or after t seconds).</summary>
        public static void Destroy(Object obj) { EngineLoop.QueueDestroy(obj, 0); }
        public static void Destroy(Object obj, float t) { EngineLoop.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { LiveObjects.DestroyNow(obj); }
        /// <summary>
        /// The body is empty in this stub, so the object is not marked in any way. Unity keeps such
        /// an object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        { return (T)Cloner.Clone(original, null, false, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        { return (T)Cloner.Clone(original, parent, false, position, rotation); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        { return Cloner.Clone(original, null, false, position, rotation); }

        /// <summary>Objects (components of active GameObjects, or GameObjects) of that type.</summary>
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type) { return LiveObjects.Find(type, false).ToArray(); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>Unlike Unity, Awake/OnEnable are not called here: AssetLoader calls them once fields are set.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// Only the one-type constructor exists here. Unity also takes two or three required types,
        /// stored in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException() { }
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
