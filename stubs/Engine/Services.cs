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
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // deltaTime always equals unscaledDeltaTime in this stub, which has no Time.timeScale,
            // whereas Unity scales deltaTime by timeScale.
            deltaTime = dt;
            time += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = 0f;
            frameCount = 0;
            clock.Restart();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("[Warning] " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("[Error] " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("[Exception] " + exception); }
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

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

        /// <summary>
        /// This only prints the URL; Unity opens it in the browser or whatever app handles it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
        public static void Quit() { EnginePlayer.QuitRequested = true; }
    }

    public enum ScreenOrientation { Portrait = 1 }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values; Unity reports the real screen's size and dpi.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        // set by the game, never read
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static ScreenOrientation orientation { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        /// <summary>
        /// This does nothing; Unity switches to the quality level at that index.
        /// </summary>
        public static void SetQualityLevel(int index) { }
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

        static void Save()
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
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            string s = Get(key, 'i');
            return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
    }

    public enum KeyCode
    {
        Backspace = 8, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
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
        /// <summary>
        /// Only button 0 can ever be down here; Unity also reports buttons 1 and 2.
        /// </summary>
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
    }

    // Reads <program folder>/Resources/<path>.txt.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            // Any T that a TextAsset cannot be cast to gives null here, unlike Unity, which also
            // loads assets of other types.
            return new TextAsset(File.ReadAllText(file, Encoding.UTF8)) as T;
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
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    // ---- components that only hold state (nothing is drawn or played) ----
    public class Camera : Behaviour
    {
        /// <summary>
        /// This returns the point unchanged; Unity projects it through the camera into pixel
        /// coordinates.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    // Nothing is drawn: texture offsets and scales are not kept.
    public class Material : Object
    {
        public void SetTextureOffset(string propertyName, Vector2 value) { }
        public void SetTextureScale(string propertyName, Vector2 value) { }
    }

    public class Renderer : Component
    {
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } }
    }

    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; }
        public void Clear() { }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class BoxCollider : Collider { }

    public class AudioSource : Behaviour
    {
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }
}
