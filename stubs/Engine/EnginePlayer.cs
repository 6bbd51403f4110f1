// Stands in for the Unity player: frame loop, messages, coroutines, destroy queue, scenes, prefab copies, taps and ad pauses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EnginePlayer
    {
        // settings (host and tests set them before the first frame)
        public static string DataPath;
        public static SystemLanguage? Language;
        public static float AdSeconds = 6f;
        public static bool AdsFail;
        public static string LocalUserId = "local-player";

        public static string ActiveScene { get; private set; }
        public static bool Paused { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static bool CreatingAssets { get; set; }

        internal static GameObject newOwner;
        internal static string pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        static readonly List<Action> adDone = new List<Action>();
        static DateTime adEnd;
        static int building;

        // ---- scenes ----
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        // Destroys every object not kept by DontDestroyOnLoad (assets stay) and builds the named scene now.
        public static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            ProcessDestroys();
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.isAsset && !g.keepOnLoad && g.tr.parentT == null) DestroyTree(g);
            ProcessDestroys();
            Compact();
            ActiveScene = name;
            // Like a scene file: every object exists before the first Awake/OnEnable runs.
            building++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building--; }
            if (building == 0) RefreshAll();
        }

        // ---- frames ----
        public static void Step(float deltaTime)
        {
            if (Paused && !ResumeIfAdOver()) return;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            int frame = Time.frameCount;

            foreach (var kv in later.ToArray()) {
                if (kv.Key >= frame) continue;
                later.Remove(kv);
                try { kv.Value(); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.destroyed || b.started || !b.awoken || !b.enabledFlag || b.createdFrame >= frame || !b.go.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Updatable(b)) Send(b, "Update");
            foreach (Coroutine c in routines.ToArray()) {
                if (c.done || c.lastFrame >= frame) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (c.waitUntil != null) {
                    bool ready;
                    try { ready = c.waitUntil(); } catch (Exception e) { Debug.LogException(e); ready = true; }
                    if (!ready) continue;
                    c.waitUntil = null;
                }
                c.lastFrame = frame;
                Advance(c);
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) if (Updatable(b)) Send(b, "LateUpdate");

            ProcessDestroys();
            if (pendingScene != null) {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
            Input.EndFrame();
            Compact();
        }

        static bool Updatable(MonoBehaviour b)
        {
            return !b.destroyed && b.started && b.enabledFlag && b.go.activeInHierarchy;
        }

        // Runs an action at the start of a later frame (ad loads, sign-in callbacks).
        internal static void Later(Action a) { later.Add(new KeyValuePair<int, Action>(Time.frameCount, a)); }

        // ---- ads ----
        // Pauses the application for AdSeconds of real time (no frames run), then resumes and calls whenDone.
        public static void ShowFullScreenAd(Action whenDone)
        {
            if (whenDone != null) adDone.Add(whenDone);
            if (Paused) return;
            Paused = true;
            adEnd = DateTime.UtcNow.AddSeconds(AdSeconds);
            BroadcastPause(true);
        }

        static bool ResumeIfAdOver()
        {
            if (DateTime.UtcNow < adEnd) return false;
            Paused = false;
            BroadcastPause(false);
            Action[] done = adDone.ToArray();
            adDone.Clear();
            foreach (Action a in done) {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            return !Paused;
        }

        static void BroadcastPause(bool paused)
        {
            object[] args = { paused };
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.awoken && b.enabledFlag && b.go.activeInHierarchy) Send(b, "OnApplicationPause", args);
        }

        // ---- input ----
        public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

        public static void SetMouse(Vector3 screenPos, bool pressed)
        {
            Input.mousePos = screenPos;
            if (pressed && !Input.mouseHeld) Input.pendingDown = true;
            if (!pressed && Input.mouseHeld) Input.pendingUp = true;
            Input.mouseHeld = pressed;
        }

        // What NGUI delivers for a tap on go.
        public static void Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return;
            UIEventTrigger[] triggers = go.GetComponents<UIEventTrigger>();
            foreach (UIEventTrigger t in triggers) if (t.enabled) Run(t.onPress);
            foreach (UIEventTrigger t in triggers) if (t.enabled) Run(t.onRelease);
            foreach (UIEventTrigger t in triggers) if (t.enabled) Run(t.onClick);
            foreach (UIButton b in go.GetComponents<UIButton>()) if (b.enabled) Run(b.onClick);
            go.SendMessage("OnClick");
            go.SendMessage("OnMouseDown");
        }

        static void Run(List<EventDelegate> list)
        {
            try { EventDelegate.Execute(list); } catch (Exception e) { Debug.LogException(e); }
        }

        // ---- inspection / tests ----
        public static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in objects) if (!g.destroyed && !g.isAsset) list.Add(g);
            return list;
        }

        public static void ResetAll()
        {
            pendingScene = null;
            building = 0;
            CreatingAssets = false;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.tr.parentT == null) DestroyTree(g);
            ProcessDestroys();
            objects.Clear(); behaviours.Clear(); routines.Clear(); destroyQueue.Clear();
            later.Clear(); adDone.Clear();
            Paused = false;
            QuitRequested = false;
            ActiveScene = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reload();
            Social.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.ResetState();
            UnityEngine.Advertisements.Advertisement.ResetState();
        }

        // ---- object model ----
        internal static void Register(GameObject go) { objects.Add(go); }

        internal static Component NewComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: " + type + " is not a concrete Component");
            Component c;
            newOwner = go;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { newOwner = null; }
            c.go = go;
            c.destroyed = false;
            go.comps.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) {
                mb.createdFrame = Time.frameCount;
                if (!go.isAsset) behaviours.Add(mb);
            }
            return c;
        }

        internal static void AddRequired(GameObject go, Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { rc.m_Type0, rc.m_Type1 })
                    if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
        }

        // Awake on first activation, then OnEnable/OnDisable to match enabled && activeInHierarchy.
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.destroyed || b.go.isAsset || building > 0) return;
            bool act = b.go.activeInHierarchy;
            if (act && !b.awoken) {
                b.awoken = true;
                Send(b, "Awake");
                if (b.destroyed) return;
                act = b.go.activeInHierarchy;
            }
            bool want = act && b.enabledFlag;
            if (want && !b.enableSent) { b.enableSent = true; Send(b, "OnEnable"); }
            else if (!want && b.enableSent) { b.enableSent = false; Send(b, "OnDisable"); }
            if (!b.go.activeInHierarchy) StopRoutines(b, null);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (go.destroyed || go.isAsset || building > 0) return;
            foreach (Component c in go.comps.ToArray()) if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
            foreach (Transform child in go.tr.children.ToArray()) RefreshTree(child.gameObject);
        }

        static void RefreshAll()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.tr.parentT == null) RefreshTree(g);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o == null) return;
            if (o is Transform) { Debug.LogError("Destroying the Transform component is not allowed"); return; }
            var g = o as GameObject;
            if ((object)g != null) {
                if (g.destroyQueued) return;
                g.destroyQueued = true;
            }
            else if (destroyQueue.Contains(o)) return;
            destroyQueue.Add(o);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0) {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) {
                    if (o.destroyed) continue;
                    if (o is GameObject) DestroyTree((GameObject)o);
                    else if (o is Component) DestroyComponent((Component)o);
                    else o.destroyed = true;
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null) {
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                StopRoutines(mb, null);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.go.comps.Remove(c);
            c.destroyed = true;
        }

        // OnDisable and OnDestroy of the object's behaviours, then its (remaining) children, then it is gone.
        static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            g.destroyQueued = true;
            Component[] comps = g.comps.ToArray();
            foreach (Component c in comps) {
                var mb = c as MonoBehaviour;
                if (mb == null) continue;
                if (mb.enableSent) { mb.enableSent = false; Send(mb, "OnDisable"); }
                StopRoutines(mb, null);
            }
            foreach (Component c in comps) {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            }
            foreach (Transform child in g.tr.children.ToArray())
                if (child.parentT == g.tr) DestroyTree(child.gameObject);
            g.destroyed = true;
            foreach (Component c in g.comps) c.destroyed = true;
            if (g.tr.parentT != null) { g.tr.parentT.children.Remove(g.tr); g.tr.parentT = null; }
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            routines.RemoveAll(c => c.done);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most-derived method of that name (any access level, inherited ones too); first found wins.
        static MethodInfo FindMessage(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            messageCache[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour b, string name, object[] args = null)
        {
            MethodInfo m = FindMessage(b.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return;
            try {
                object r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator && !b.destroyed && b.go.activeInHierarchy) b.StartCoroutine((IEnumerator)r);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, root = routine, lastFrame = Time.frameCount };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in routines)
                if (c.owner == (object)owner && (routine == null || c.root == routine)) c.done = true;
        }

        // Runs the coroutine to its next wait: null (or anything unknown) = next frame, IEnumerator = nested, Coroutine/AsyncOperation = until done.
        static void Advance(Coroutine c)
        {
            while (!c.done) {
                if (c.stack.Count == 0) { c.done = true; break; }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                if (c.done) break;
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                var w = y as Coroutine;
                if (w != null) {
                    if (w.done) continue;
                    c.waitUntil = () => w.done;
                }
                var op = y as AsyncOperation;
                if (op != null) c.waitUntil = () => op.isDone;
                break;
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null) {
                var comp = original as Component;
                if (comp == null) {
                    var copy = (Object)typeof(Object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                    copy.name = original.name + "(Clone)";
                    return copy;
                }
                src = comp.gameObject;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, parent, map);
            root.name = src.name + "(Clone)";
            foreach (var kv in map) {
                var from = kv.Key as Component;
                if (from == null || from is Transform) continue;
                CopyFields(from, kv.Value, from.GetType(), map, 0);
                var fb = from as Behaviour;
                if (fb != null) ((Behaviour)kv.Value).enabledFlag = fb.enabledFlag;
            }
            RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name);
            g.activeFlag = s.activeFlag;
            map[s] = g;
            map[s.tr] = g.tr;
            g.tr.localPosition = s.tr.localPosition;
            g.tr.localScale = s.tr.localScale;
            g.tr.localEulerAngles = s.tr.localEulerAngles;
            if (parent != null) { g.tr.parentT = parent; parent.children.Add(g.tr); }
            foreach (Component c in s.comps)
                if (!(c is Transform)) map[c] = NewComponent(g, c.GetType());
            foreach (Transform child in s.tr.children) CopyTree(child.gameObject, g.tr, map);
            return g;
        }

        static readonly Type[] stopTypes = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Object), typeof(object), typeof(ValueType) };

        // Copies the fields Unity would serialize: public or [SerializeField], not static/readonly/[NonSerialized].
        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && Array.IndexOf(stopTypes, t) < 0; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v;
                    if (CopyValue(f.FieldType, f.GetValue(from), map, depth, out v)) f.SetValue(to, v);
                }
            }
        }

        static bool Plain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) ||
                t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color);
        }

        static bool CopyValue(Type t, object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            if (Plain(t)) return true;
            if (typeof(Object).IsAssignableFrom(t)) {
                object m;
                if (v != null && map.TryGetValue(v, out m)) result = m;
                return true;
            }
            Type elem = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null) {
                if (elem.IsArray || (elem.IsGenericType && elem.GetGenericTypeDefinition() == typeof(List<>))) return false;
                var items = new List<object>();
                if (v != null) {
                    foreach (object item in (IEnumerable)v) {
                        object ci;
                        if (!CopyValue(elem, item, map, depth, out ci)) return false;
                        items.Add(ci);
                    }
                }
                if (t.IsArray) {
                    Array arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    result = arr;
                }
                else {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (object ci in items) list.Add(ci);
                    result = list;
                }
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly) {
                if (depth > 10) { result = null; return true; }
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                if (v != null) CopyFields(v, copy, t, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
