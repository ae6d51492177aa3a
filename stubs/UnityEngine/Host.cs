// Stand-in for the engine's player loop: what the host program (the example, the tests) drives.
// One Frame call runs one frame: time advances, Start then Update run, then tweens, timers and
// scene loads. It also sends the engine's messages, fills serialized fields and clones objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised each frame after Update: tweens advance here.</summary>
        public static event Action TweenTick;
        /// <summary>Raised each frame after the tweens: timers of the reactive library run here.</summary>
        public static event Action TimerTick;
        /// <summary>Raised by Reset so that packages drop their state.</summary>
        public static event Action Resetting;

        /// <summary>The scene that objects created now belong to.</summary>
        internal static string loadingScene = "";

        public static IEnumerable<GameObject> RootObjects { get { return roots.ToArray(); } }

        /// <summary>
        /// Each frame only Start and Update are sent, while the engine's loop also sends
        /// FixedUpdate and LateUpdate.
        /// </summary>
        public static void Frame(float seconds = 1f / 60f)
        {
            Time.Advance(seconds);
            List<MonoBehaviour> behaviours = AllBehaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, "Update");
            }
            TweenTick?.Invoke();
            TimerTick?.Invoke();
            SceneManagement.SceneManager.Tick();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds, float step = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
        }

        public static void SendApplicationPause(bool pause)
        {
            foreach (MonoBehaviour b in AllBehaviours())
            {
                if (b.awoken && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", pause);
            }
        }

        /// <summary>Destroys every object and clears the engine's state, for a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) Destroy(go);
            roots.Clear();
            Time.Reset();
            Input.Reset();
            Screen.SetResolution(1920, 1080, true);
            Social.localUser.authenticated = false;
            SceneManagement.SceneManager.Reset();
            Resetting?.Invoke();
        }

        static List<MonoBehaviour> AllBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in roots.ToArray())
            {
                list.AddRange(go.GetComponentsInChildren<MonoBehaviour>());
            }
            return list;
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Destroys the root objects of loaded scenes, keeping the ones kept across loads.</summary>
        internal static void UnloadScenes()
        {
            foreach (GameObject go in roots.ToArray())
            {
                if (go.scene != null) Destroy(go);
            }
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m == null) return;
            try
            {
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            MethodInfo found;
            if (messages.TryGetValue((type, message), out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == message && mi.GetParameters().Length == (message == "OnApplicationPause" ? 1 : 0));
            }
            messages[(type, message)] = found;
            return found;
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        /// <summary>Sends Awake to the components of an object that has become active, then to its children.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            // Only Awake is sent here, while the engine also sends OnEnable to each enabled
            // behaviour right after its Awake.
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Destroy(GameObject go)
        {
            // Destruction happens at once: children, components and the root entry are removed
            // straight away, whereas the engine defers it to the end of the frame.
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
            else roots.Remove(go);
            go.destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            // Only OnDestroy is sent, while the engine first sends OnDisable to an enabled
            // behaviour on an active object.
            if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // Serialization, as the engine's serializer does for objects and assets.

        static bool IsUnitySerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsAbstract
                && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) yield return f;
                }
            }
        }

        /// <summary>Fills null serialized fields whose type is a [Serializable] class with new instances.</summary>
        internal static void Fill(object target) { Fill(target, new HashSet<Type>()); }

        static void Fill(object target, HashSet<Type> path)
        {
            if (!path.Add(target.GetType())) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (!IsUnitySerializable(f.FieldType) || path.Contains(f.FieldType)) continue;
                object value = f.GetValue(target);
                if (value == null)
                {
                    value = Activator.CreateInstance(f.FieldType, true);
                    f.SetValue(target, value);
                }
                Fill(value, path);
            }
            path.Remove(target.GetType());
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject clone = CloneTree(source, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            if (parent != null) clone.transform.SetParent(parent, false);
            else
            {
                roots.Add(clone);
                Activate(clone);
            }
            return clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform);
            clone.active = source.active;
            clone.transform.localPosition = source.transform.localPosition;
            clone.transform.localScale = source.transform.localScale;
            clone.transform.localRotation = source.transform.localRotation;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, pairs);
                childClone.transform.m_Parent = clone.transform;
                clone.transform.children.Add(childClone.transform);
            }
            return clone;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (IsUnitySerializable(t))
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (FieldInfo f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
