// Stand-in for the engine: Component, Behaviour, MonoBehaviour and Transform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>
        /// Setting it only stores the flag. Unity also sends OnEnable or OnDisable when the object
        /// is active.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>The engine sends Awake, Start, Update, OnDestroy and OnApplicationPause by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>World position; parents add their position (rotation and scale are not applied).</summary>
        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (m_Parent != null) m_Parent.children.Remove(this);
            else Host.RemoveRoot(gameObject);
            m_Parent = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Host.AddRoot(gameObject);
            if (worldPositionStays) position = world;
            if (!wasActive && gameObject.activeInHierarchy) Host.Activate(gameObject);
        }

        List<Transform> Siblings { get { return m_Parent != null ? m_Parent.children : null; } }

        /// <summary>
        /// A root object gives 0 here. Unity gives its index among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() { return Siblings != null ? Siblings.IndexOf(this) : 0; }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings;
            // Nothing moves for a root object here, where Unity reorders the scene's roots.
            if (siblings == null) return;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform { }
}
