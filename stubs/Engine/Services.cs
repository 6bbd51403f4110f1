// Stands in for UnityEngine's static services (Time, Debug, Application, Screen, PlayerPrefs, Input, Resources, ...), enums and attributes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            clock.Restart();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("[Warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("[Error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("[Exception] " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage {
            get { return EnginePlayer.Language ?? FromCulture(CultureInfo.CurrentUICulture); }
        }

        const string IsoByLanguage = "af,ar,eu,be,bg,ca,zh,cs,da,nl,en,et,fo,fi,fr,de,el,he,hu,is,id,it,ja,ko,lv,lt,no,pl,pt,ro,ru,sr,sk,sl,es,sv,th,tr,uk,vi";

        static SystemLanguage FromCulture(CultureInfo c)
        {
            string iso = c.TwoLetterISOLanguageName;
            if (iso == "iv") return SystemLanguage.English;
            if (iso == "zh") {
                string n = c.Name;
                return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                    ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
            }
            if (iso == "nb" || iso == "nn") iso = "no";
            if (iso == "hr" || iso == "bs") iso = "sr";
            int i = Array.IndexOf(IsoByLanguage.Split(','), iso);
            return i < 0 ? SystemLanguage.Unknown : (SystemLanguage)i;
        }

        public static string persistentDataPath {
            get { string p = PlayerPrefs.Folder; Directory.CreateDirectory(p); return p; }
        }

        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { EnginePlayer.QuitRequested = true; }
        public static void Quit(int exitCode) { Quit(); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier {
            get {
                using (var md5 = System.Security.Cryptography.MD5.Create()) {
                    byte[] h = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
                }
            }
        }
    }

    // Unity's numbers (they are saved by the game).
    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40,
        ChineseTraditional = 41, Unknown = 42
    }

    // Kept in <DataPath>/PlayerPrefs.txt, one "type TAB key TAB value" line each, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, KeyValuePair<char, string>> prefs;

        internal static string Folder {
            get {
                return string.IsNullOrEmpty(EnginePlayer.DataPath)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cathome2048")
                    : EnginePlayer.DataPath;
            }
        }
        static string FilePath { get { return Path.Combine(Folder, "PlayerPrefs.txt"); } }

        static string Esc(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        static Dictionary<string, KeyValuePair<char, string>> Prefs {
            get {
                if (prefs == null) Reload();
                return prefs;
            }
        }

        internal static void Reload()
        {
            prefs = new Dictionary<string, KeyValuePair<char, string>>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8)) {
                string[] p = line.Split('\t');
                if (p.Length == 3 && p[0].Length == 1) prefs[Unesc(p[1])] = new KeyValuePair<char, string>(p[0][0], Unesc(p[2]));
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            var sb = new StringBuilder();
            foreach (var kv in Prefs) sb.Append(kv.Value.Key).Append('\t').Append(Esc(kv.Key)).Append('\t').Append(Esc(kv.Value.Value)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }

        static void Set(string key, char type, string value) { Prefs[key] = new KeyValuePair<char, string>(type, value); Save(); }
        static string Get(string key, char type)
        {
            KeyValuePair<char, string> v;
            return Prefs.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string s = Get(key, 'i');
            return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture);
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s = Get(key, 'f');
            return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323
    }

    // Fed by EnginePlayer.PressKey / SetMouse; a key is down during the next frame only.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static Vector3 mousePos;
        internal static bool mouseHeld, pendingDown, pendingUp;
        static bool down, up;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static Vector3 mousePosition { get { return mousePos; } }
        public static bool GetMouseButton(int button) { return button == 0 && (mouseHeld || down); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void BeginFrame()
        {
            keysDown.Clear();
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            down = pendingDown; up = pendingUp;
            pendingDown = pendingUp = false;
        }
        internal static void EndFrame() { keysDown.Clear(); down = up = false; }
        internal static void Reset() { pendingKeys.Clear(); EndFrame(); mousePos = Vector3.zero; mouseHeld = pendingDown = pendingUp = false; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    // Reads <program folder>/Resources/<path>.txt.
    public static class Resources
    {
        public static Object Load(string path) { return Load<TextAsset>(path); }
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            var asset = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
            asset.name = Path.GetFileName(path);
            return asset as T;
        }
    }

    public enum Space { World = 0, Self = 1 }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    // ---- components that only hold state (nothing is drawn or played) ----
    public class Camera : Behaviour
    {
        public static Camera main {
            get {
                foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled) return c;
                return null;
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }
        public void SetTextureScale(string propertyName, Vector2 value) { scales[propertyName] = value; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
    }

    public class Renderer : Component
    {
        Material mat;
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public void Clear() { }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
