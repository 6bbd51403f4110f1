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
        static readonly List<GameObject> destroyQueue = new List<GameObject>();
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
            // No raycast picks the object here, unlike NGUI's UICamera, so a tap reaches go even
            // without a collider or under other widgets. No OnPress(bool) message is sent: the
            // onPress and onRelease lists run directly. OnMouseDown goes out on every tap, where
            // Unity sends it only to an object whose collider the mouse hit.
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
                if (go.GetComponent(rc.m_Type0) == null) go.AddComponent(rc.m_Type0);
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
            if (!b.go.activeInHierarchy) StopRoutines(b);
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

        internal static void QueueDestroy(GameObject g)
        {
            if (g == null || g.destroyQueued) return;
            g.destroyQueued = true;
            destroyQueue.Add(g);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0) {
                GameObject[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (GameObject g in batch) DestroyTree(g);
            }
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
                StopRoutines(mb);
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
            try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, lastFrame = Time.frameCount };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines) if (c.owner == (object)owner) c.done = true;
        }

        // Runs the coroutine to its next wait: an IEnumerator runs nested, anything else (null) waits for the next frame.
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
                // Any yielded object that is not an IEnumerator resumes on the next frame here.
                // Unity holds the coroutine for the time or the point in the frame that a yield
                // instruction names.
                var nested = top.Current as IEnumerator;
                if (nested == null) break;
                c.stack.Push(nested);
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // A ScriptableObject or any other Object that is neither a GameObject nor a Component
            // fails this cast here, while Unity's Instantiate copies it.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;   // the callers copy GameObjects and components
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(src, parent, map);
            root.name = src.name + "(Clone)";
            foreach (var kv in map) {
                var from = kv.Key as Component;
                if (from == null || from is Transform) continue;
                CopyFields(from, kv.Value, map);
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

        // Copies the fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = to.GetType(); t != null; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    object v;
                    if (CopyValue(f.FieldType, f.GetValue(from), map, out v)) f.SetValue(to, v);
                }
            }
        }

        // Plain values as they are; references to objects inside the copied hierarchy point at their copies;
        // arrays and Lists element by element; [Serializable] classes of the game (e.g. EventDelegate) as new copies.
        // Anything else (dictionaries, delegates, other classes) is not copied and keeps the new component's default.
        static bool CopyValue(Type t, object v, Dictionary<object, object> map, out object result)
        {
            result = v;
            // Of the engine's value types, only Vector2, Vector3 and Color pass as plain values. A
            // field of another engine struct is copied only if its type is marked [Serializable]
            // and otherwise keeps its default, while Unity serializes types such as Quaternion,
            // Rect and Vector4 as built-ins.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
                return true;
            if (typeof(Object).IsAssignableFrom(t)) {
                object m;
                if (v != null && map.TryGetValue(v, out m)) result = m;
                return true;
            }
            Type elem = t.IsArray ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null) {
                var items = new List<object>();
                if (v != null) {
                    foreach (object item in (IEnumerable)v) {
                        object ci;
                        if (!CopyValue(elem, item, map, out ci)) return false;
                        items.Add(ci);
                    }
                }
                IList copy = t.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++) {
                    if (t.IsArray) copy[i] = items[i];
                    else copy.Add(items[i]);
                }
                result = copy;
                return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly) {
                object copy = Activator.CreateInstance(t, true);
                if (v != null) CopyFields(v, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
