// Stands in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return instanceId; }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // Unity destroys at the end of the frame; OnDisable/OnDestroy run then, children too. The callers destroy GameObjects only.
        public static void Destroy(GameObject obj) { EnginePlayer.QueueDestroy(obj); }

        // The callers pass GameObjects only.
        public static void DontDestroyOnLoad(GameObject go)
        {
            if (Dead(go)) return;
            if (go.transform.parent == null) go.keepOnLoad = true;   // like Unity: only root objects
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)EnginePlayer.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EnginePlayer.Clone(original, parent); }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in EnginePlayer.SceneObjects()) {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.comps) if (c is T) found.Add(c as T);
            }
            return found.ToArray();
        }

    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool activeFlag = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        internal bool destroyQueued;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = EnginePlayer.CreatingAssets;
            tr = (Transform)EnginePlayer.NewComponent(this, typeof(Transform));
            EnginePlayer.Register(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy { get { return activeFlag && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            activeFlag = value;
            EnginePlayer.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type type)
        {
            EnginePlayer.AddRequired(this, type);
            Component c = EnginePlayer.NewComponent(this, type);
            if (c is MonoBehaviour) EnginePlayer.Refresh((MonoBehaviour)c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T) return (T)(object)c;
            return default(T);
        }
        internal Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in comps) if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.comps) if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.tr.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentT) {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            if (destroyed || !activeInHierarchy) return;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour) EnginePlayer.Send((MonoBehaviour)c, methodName);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public Component()
        {
            go = EnginePlayer.newOwner;
            EnginePlayer.newOwner = null;
            if ((object)go == null) destroyed = true;   // `new SomeBehaviour()` is null-like in Unity
        }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return (object)go == null ? null : go.tr; } }
        public override string name {
            get { return (object)go == null ? "" : go.name; }
            set { if ((object)go != null) go.name = value; }
        }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled {
            get { return enabledFlag; }
            set {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour) EnginePlayer.Refresh((MonoBehaviour)this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;
        internal int createdFrame;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (destroyed || go.isAsset || !go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EnginePlayer.StartRoutine(this, routine);
        }
    }

    // What StartCoroutine returns: the running routine (no caller waits on it).
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame;
        internal Coroutine() { }
    }
}
