// Stand-in for the Unity engine: Time, Application, Debug, PlayerPrefs (kept in a file), Input, Screen, Cursor,
// attributes, scenes, WWW and the UI/Events namespaces.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float time;
        public static float timeScale = 1f;
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer, WebGLPlayer }
    public enum SystemLanguage { English, Russian, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string streamingAssetsPath = "StreamingAssets";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage
        {
            // Only Russian or English comes out here, chosen from the UI culture or the LANG
            // variable. Unity reports the device language among many values, Unknown included.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" || (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English; }
        }
        public static string loadedLevelName { get { return Runtime.CurrentScene; } }
        public static int loadedLevel { get { return Runtime.SceneIndex(Runtime.CurrentScene); } }
        public static void LoadLevel(string name) { Runtime.RequestScene(name); }
        public static void LoadLevel(int index) { Runtime.RequestScene(Runtime.SceneName(index)); }
        /// <summary>
        /// The URL is only printed here; Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Runtime.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception ex) { Console.WriteLine("Exception: " + ex); }
    }

    /// PlayerPrefs kept in a tab-separated file (PlayerPrefs.FilePath), so values survive a restart.
    public static class PlayerPrefs
    {
        public static string FilePath = "playerprefs.tsv";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                    }
                return values;
            }
        }

        /// Forgets what was read, so the next call reads the file again (a restart of the player).
        public static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        /// <summary>
        /// Each change rewrites the file at once. Unity writes its prefs on Save or on quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out string v) ? v : def; }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def; }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float def = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : def;
        }
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        }
    }

    public enum KeyCode { None, O, Escape, Space, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    /// Input as the host or a test gives it: keys and mouse button pressed this frame, the button held, the wheel.
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static bool MouseDown, MouseHeld;
        public static float ScrollWheel;
        public static Vector3 mousePosition;
        public static bool touchSupported { get { return false; } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return new Touch(); }
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is reported here; Unity also reports the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && MouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && MouseHeld; }
        public static float GetAxis(string axis) { return axis == "Mouse ScrollWheel" ? ScrollWheel : 0f; }
    }

    public static class Screen
    {
        public static int width = 1366;
        public static int height = 768;
        public static bool fullScreen;
    }

    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static Texture2D Current;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { Current = texture; }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string path;
        public WWW(string url) { path = url.StartsWith("file://") ? url.Substring(7) : url; }
        public void Dispose() { }
        public override bool keepWaiting { get { return false; } }
        public string error { get { return File.Exists(path) ? null : "file not found: " + path; } }
        public string text { get { return File.Exists(path) ? File.ReadAllText(path) : ""; } }
        public byte[] bytes { get { return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]; } }
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(4, 4);
                tex.LoadImage(bytes);
                return tex;
            }
        }
    }

    /// The assets under a Resources folder: the host registers them by path.
    public static class Resources
    {
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        public static Object Load(string path) { return Assets.TryGetValue(path, out Object asset) ? asset : null; }
    }

    public static class Physics
    {
        /// The enabled colliders of active objects whose box (BoxCollider size, else 100 x 100) holds the ray's x and y,
        /// nearest first: the game's rays go along z.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity)
        {
            // Direction and distance are ignored here, and hits are sorted by z distance. Unity
            // casts along the direction up to the distance and gives hits in no set order.
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.Contains(origin))
                .OrderBy(c => Math.Abs(c.transform.position.z - origin.z)).Select(c => new RaycastHit { collider = c }).ToArray();
        }
    }
    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspectorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Runtime.RequestScene(name); }
        public static AsyncOperation LoadSceneAsync(string name) { return Runtime.RequestScene(name); }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void RemoveListener(Action call) { listeners.Remove(call); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }
}
