// Stand-in for the Unity engine's object model and player loop (Unity is not rebuilt): objects,
// components, their messages, frames, Invoke, Instantiate and scene loads, so that the game's
// scripts run as Unity runs them. Engine is the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public virtual string name { get => objectName; set => objectName = value; }
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Copy(original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Engine.Copy(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
            return (T)copy;
        }

        /// <summary>
        /// Destroys at once, sending OnDisable and OnDestroy before the call returns. Unity instead
        /// delays the destruction until after the current frame's update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.Destroy(go);
            else if (obj is Component c) { c.Destroy(); c.gameObject.components.Remove(c); }
        }

        public static void DestroyImmediate(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object obj) =>
            ((obj as Component)?.gameObject ?? (GameObject)obj).transform.root.gameObject.kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live = true, kept;
        bool self = true;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.live.Add(this);
        }

        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            self = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Matches the exact name only. Unity's GameObject.Find also accepts a path such as "A/B".
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.live.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        /// <summary>
        /// When no component has the method, nothing happens and nothing is reported. Unity's
        /// default SendMessage options require a receiver and log an error in that case.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                Engine.Send(c, methodName, value == null ? null : new[] { value });
        }

        internal IEnumerable<GameObject> Subtree() =>
            new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Subtree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal bool awoken, enabledSent, started, destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        internal virtual bool Enabled => true;

        internal Component Clone()
        {
            var c = (Component)MemberwiseClone();
            c.awoken = c.enabledSent = c.started = c.destroyed = false;
            return c;
        }

        // Brings the component's messages in line with its object's state: Awake on first
        // activation, then OnEnable or OnDisable as it is switched.
        internal void Sync()
        {
            if (destroyed || !gameObject.live || Engine.building > 0) return;
            if (gameObject.activeInHierarchy && !awoken) { awoken = true; Engine.Send(this, "Awake"); }
            bool on = gameObject.activeInHierarchy && Enabled && !destroyed;
            if (on && !enabledSent) { enabledSent = true; Engine.Send(this, "OnEnable"); }
            else if (!on && enabledSent) { enabledSent = false; Engine.Send(this, "OnDisable"); }
        }

        internal void Destroy()
        {
            if (destroyed) return;
            if (enabledSent) { enabledSent = false; Engine.Send(this, "OnDisable"); }
            destroyed = true;
            if (awoken) Engine.Send(this, "OnDestroy");
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                Engine.Refresh(gameObject);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            // Adds the parent's position only. Unity also applies the parent's rotation and scale,
            // so a rotated parent places children elsewhere in Unity.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Looks at direct children only, by exact name. Unity's Transform.Find also takes a path
        /// such as "Lock/Icon".
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(t => t.name == childName);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled { get => on; set { on = value; Sync(); } }
        internal override bool Enabled => on;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditModeAttribute : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>The host's handle on the engine: frames, building scenes and prefabs, quitting.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int building;

        /// <summary>The objects in the loaded scenes.</summary>
        public static IEnumerable<GameObject> Objects => live.ToArray();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Send(Component c, string methodName, object[] args = null)
        {
            var key = (c.GetType(), methodName, args?.Length ?? 0);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == key.Item3);
                methods[key] = method;
            }
            try { method?.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Refresh(GameObject go)
        {
            if (building > 0 || !go.live) return;
            foreach (var o in go.Subtree().ToArray())
                foreach (var c in o.components.ToArray()) c.Sync();
        }

        static IEnumerable<Component> Components() => live.ToArray().SelectMany(go => go.components.ToArray());

        /// <summary>Runs build with messages held back, then activates what it made, as a scene load does.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            foreach (var go in live.Where(o => o.transform.parent == null).ToArray()) Refresh(go);
        }

        /// <summary>Takes an object out of the scene: a prefab or another asset that Instantiate copies.</summary>
        public static GameObject Asset(GameObject go)
        {
            foreach (var o in go.Subtree()) { o.live = false; live.Remove(o); }
            return go;
        }

        /// <summary>One frame of the given length: pending Starts, Updates, due Invokes, then a requested scene load.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            for (bool more = true; more;)
            {
                more = false;
                // Checked as each is reached: an earlier Start may have switched a later one off.
                foreach (var c in Components().Where(c => c.enabledSent && !c.started && c is MonoBehaviour))
                {
                    c.started = more = true;
                    Send(c, "Start");
                }
            }
            foreach (var c in Components().Where(c => c.started && c.enabledSent))
                Send(c, "Update");
            foreach (var due in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (!due.target.destroyed) Send(due.target, due.method);
            }
            SceneManagement.SceneManager.LoadRequested();
        }

        public static void Quit()
        {
            foreach (var c in Components()) Send(c, "OnApplicationQuit");
        }

        /// <summary>Forgets every object, prefab and pending call, as a new start of the program would.</summary>
        public static void Reset()
        {
            live.Clear();
            invokes.Clear();
            Time.time = 0;
            Resources.assets.Clear();
            PlayerPrefs.values = null;
            SceneManagement.SceneManager.Reset();
        }

        internal static void UnloadScene()
        {
            foreach (var go in live.Where(o => o.transform.parent == null && !o.kept).ToArray()) Destroy(go);
        }

        internal static void Destroy(GameObject go)
        {
            foreach (var o in go.Subtree().ToArray())
                foreach (var c in o.components) c.Destroy();
            go.transform.parent = null;
            foreach (var o in go.Subtree()) live.Remove(o);
        }

        // Copies an object with its children and components. Fields that point inside the copy
        // point at the copy's own part; other references are shared.
        internal static Object Copy(Object original, Action<GameObject> place = null)
        {
            var source = (original as Component)?.gameObject ?? (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject CopyTree(GameObject from, Transform parent)
            {
                var to = new GameObject(from.name) { layer = from.layer };
                building++;
                to.SetActive(from.activeSelf);
                to.transform.parent = parent;
                to.transform.localPosition = from.transform.localPosition;
                to.transform.rotation = from.transform.rotation;
                building--;
                map[from] = to;
                map[from.transform] = to.transform;
                foreach (var c in from.components.Where(c => !(c is Transform)))
                {
                    var clone = c.Clone();
                    clone.gameObject = to;
                    to.components.Add(clone);
                    map[c] = clone;
                }
                foreach (var child in from.transform.children) CopyTree(child.gameObject, to.transform);
                return to;
            }
            var root = CopyTree(source, null);
            root.name = source.name + "(Clone)";
            foreach (var clone in map.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (var t = clone.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(clone);
                        if (value is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(clone, mapped);
                        else if (value is IList list && !(value is Array) && f.FieldType.IsGenericType)
                        {
                            var copy = (IList)Activator.CreateInstance(f.FieldType);
                            foreach (var item in list) copy.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                            f.SetValue(clone, copy);
                        }
                    }
            place?.Invoke(root);
            Refresh(root);
            return map[original];
        }
    }
}
