// Stand-in for the engine: the base object, ScriptableObject and the serialization attributes.
using System;

namespace UnityEngine
{
    public class Object
    {
        string m_Name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : m_Name; }
            set { if (this is Component c) c.gameObject.name = value; else m_Name = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        /// <summary>Clones the object, its children and its components' serialized fields.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Only scene objects can be cloned here, while the engine's Instantiate also clones
            // assets such as ScriptableObjects.
            if (source == null) throw new ArgumentException("Instantiate: the object to clone is null or not a scene object");
            GameObject clone = Host.Clone(source, parent);
            if (original is GameObject) return clone as T;
            return clone.GetComponent(original.GetType()) as T;
        }

        public static void Destroy(Object o)
        {
            // Takes effect at once, so the object compares equal to null right away, while the
            // engine delays the destruction until after the current Update loop.
            if (o is GameObject go) Host.Destroy(go);
            else if (o is Component c) Host.DestroyComponent(c);
            else if (!ReferenceEquals(o, null)) o.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.scene = null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T so = new T();
            so.name = typeof(T).Name;
            Host.Fill(so);
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>Only the type is used (a caller aliases it).</summary>
    public static class Random { }
}
