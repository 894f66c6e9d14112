// Stand-in for Unity's player services that the game calls: Time, Debug, Application, Screen, Input,
// PlayerPrefs (a file under persistentDataPath), Resources (files under Resources/, blank art and
// prefab placeholders), AssetBundle, SceneManager, and the assets and components that do nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public class Logger { public bool logEnabled = true; }

    public static class Debug
    {
        public static Logger logger = new Logger();
        static void write(string kind, object m) { if (logger.logEnabled) Console.WriteLine(kind + m); }
        public static void Log(object m) { write("", m); }
        public static void LogWarning(object m) { write("Warning: ", m); }
        public static void LogError(object m) { write("Error: ", m); }
        public static void LogException(Exception e) { write("Exception: ", e); }
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        // the desktop build; a test may set another
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static string version = "1.0";
        public static string lastOpenedURL;
        /// <summary>
        /// Unity fixes this folder per platform; this stub takes the GAME_DATA_PATH variable or a
        /// folder under the temp path instead, and creates it on every read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "jhd-game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Nothing is opened, unlike Unity: the address is only kept in lastOpenedURL and logged.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quit = true; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int sleepTimeout;
        public static int width = 1366;
        public static bool fullScreen;
        /// <summary>
        /// The height is ignored here, while Unity applies the whole w by h resolution.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; fullScreen = full; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public Vector2 position; public TouchPhase phase; public int fingerId; }

    public static class Input
    {
        // axes that the host sets
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>
        /// An axis the host never set reads 0 here, where Unity throws for an axis that isn't set
        /// up.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int i) { return new Touch(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, string> all
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                return values;
            }
        }
        /// <summary>
        /// Every set rewrites the JSON file at once, whereas Unity writes its prefs to disk only on
        /// Save or on quit.
        /// </summary>
        static void set(string k, string v) { all[k] = v; File.WriteAllText(file, JsonSerializer.Serialize(all)); }
        public static bool HasKey(string k) { return all.ContainsKey(k); }
        public static string GetString(string k) { return GetString(k, ""); }
        public static string GetString(string k, string d) { return all.TryGetValue(k, out string v) ? v : d; }
        public static int GetInt(string k) { return GetInt(k, 0); }
        public static int GetInt(string k, int d) { return all.TryGetValue(k, out string v) && int.TryParse(v, out int i) ? i : d; }
        public static void SetString(string k, string v) { set(k, v); }
        public static void SetInt(string k, int v) { set(k, v.ToString()); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes;
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source == null ? "" : source.name; }
        public void SetInt(string property, int value) { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// A missing TextAsset gives null, as in Unity. A missing prefab or component is still
        /// built by Engine.prefab with no settings, and other missing types come back blank, where
        /// Unity would give null.
        /// </summary>
        public static Object Load(string path, Type t)
        {
            string key = t.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object o) && o) return o;
            o = load(path, t);
            if (o != null) loaded[key] = o;
            return o;
        }

        static Object load(string path, Type t)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)).OrderBy(f => f.EndsWith(".json")).FirstOrDefault()
                : null;
            if (t == typeof(TextAsset) || (t == typeof(Object) && file != null && !file.EndsWith(".json")))
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
            string name = path.Split('/').Last();
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Object))
            {
                JsonElement? settings = file != null ? JsonDocument.Parse(File.ReadAllText(file)).RootElement : (JsonElement?)null;
                GameObject go = Engine.prefab(name, settings);
                return t == typeof(GameObject) || t == typeof(Object) ? go : (Object)go.GetComponent(t);
            }
            return blank(t, name);
        }

        // missing art is a blank asset named after its path
        internal static Object blank(Type t, string name)
        {
            if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
            Object o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }

        public static void UnloadUnusedAssets() { }
    }

    // an asset bundle file holds JSON: asset name -> the components of that prefab and their settings
    public class AssetBundle : Object
    {
        JsonElement assets;
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            return new AssetBundle { name = Path.GetFileNameWithoutExtension(path), assets = JsonDocument.Parse(File.ReadAllText(path)).RootElement };
        }
        public T LoadAsset<T>(string name) where T : Object
        {
            if (typeof(T) != typeof(GameObject) && !typeof(Component).IsAssignableFrom(typeof(T))) return (T)Resources.blank(typeof(T), name);
            if (!assets.TryGetProperty(name, out JsonElement settings)) return null;
            GameObject go = Engine.prefab(name, settings);
            return typeof(T) == typeof(GameObject) ? (T)(Object)go : go.GetComponent<T>();
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found counts as main here; Unity's main is the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The point is copied as it is and true is always returned, ignoring the rect and camera;
        /// Unity projects it onto the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 world)
        {
            world = new Vector3(screenPoint.x, screenPoint.y, 0);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local = screenPoint - (Vector2)rect.position;
            return rect.rect.Contains(local);
        }
    }

    // audio, animation, particles and canvas groups do nothing here
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
    }
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
    }
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop(bool withChildren) { }
    }
    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.loadScene(name, null); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.loadScene(name, op);
            return op;
        }
        public static bool UnloadScene(string name) { return Engine.unloadScene(name); }
    }
}
