// Stand-in for the Unity engine: Time, Input, Screen, Application, PlayerPrefs, Resources, Debug, WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static double t, real;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)t;
        public static float realtimeSinceStartup => (float)real;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            // Nothing caps the step, whereas Unity limits deltaTime to Time.maximumDeltaTime after
            // a long frame.
            deltaTime = step * timeScale;
            t += deltaTime;
            // realtimeSinceStartup adds up the host's steps rather than reading the wall clock as
            // Unity does.
            real += step;
        }
        internal static void Reset()
        {
            t = real = frameCount = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began, Moved, Ended }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Input is set by the host for one frame at a time (queued frames for taps and swipes).
    public static class Input
    {
        internal sealed class State
        {
            public readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
            public bool down;
            public readonly List<Touch> touches = new List<Touch>();
            public void Touch(Vector2 p, TouchPhase phase)
            {
                down |= phase == TouchPhase.Began;
                touches.Add(new Touch { position = p, phase = phase });
            }
        }
        static readonly List<State> queue = new List<State>();
        static State cur = new State();

        internal static State Queued(int i)
        {
            while (queue.Count <= i) queue.Add(new State());
            return queue[i];
        }
        internal static void BeginFrame()
        {
            cur = queue.Count > 0 ? queue[0] : new State();
            if (queue.Count > 0) queue.RemoveAt(0);
        }
        internal static void EndFrame() => cur = new State();
        internal static void Reset()
        {
            queue.Clear();
            cur = new State();
        }

        public static bool GetKeyDown(KeyCode key) => cur.keys.Contains(key);
        /// <summary>
        /// Only button 0 can report a press, set when a queued touch began; Unity also reports the
        /// other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && cur.down;
        public static int touchCount => cur.touches.Count;
        public static Touch GetTouch(int index) => cur.touches[index];
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always this fixed string, whatever system runs the host.
        /// </summary>
        public static string operatingSystem => "Android OS 4.4.2 / API-19";
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        internal static string loadedLevelNameField = "";
        public static string loadedLevelName => loadedLevelNameField;
        public static bool isLoadingLevel => Runtime.isLoading;
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;

        public static void LoadLevel(string name) => Runtime.RequestLoad(name, false, false);
        public static AsyncOperation LoadLevelAsync(string levelName) => Runtime.RequestLoad(levelName, false, true);
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Runtime.RequestLoad(levelName, true, true);
        public static void OpenURL(string url)
        {
            // The URL is only recorded and written out; nothing is opened, unlike Unity.
            EngineHost.LastOpenedUrl = url;
            EngineHost.Write("[OpenURL] " + url);
        }
        public static void Quit()
        {
            if (EngineHost.QuitRequested) return;
            EngineHost.QuitRequested = true;
            EngineHost.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }
    }

    // Kept in memory; written to EngineHost.PlayerPrefsFile on Save and read back at Reset when it is set.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);

        public static void Save()
        {
            if (string.IsNullOrEmpty(EngineHost.PlayerPrefsFile)) return;
            var d = new Dictionary<string, string>();
            foreach (var p in prefs)
                d[p.Key] = (p.Value is int ? "i:" : p.Value is float ? "f:" : "s:") + Convert.ToString(p.Value, CultureInfo.InvariantCulture);
            File.WriteAllText(EngineHost.PlayerPrefsFile, JsonSerializer.Serialize(d));
        }

        internal static void Reset()
        {
            prefs.Clear();
            string file = EngineHost.PlayerPrefsFile;
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            foreach (var p in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
            {
                string v = p.Value.Substring(2);
                prefs[p.Key] = p.Value[0] == 'i' ? int.Parse(v, CultureInfo.InvariantCulture) : p.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
    }

    // An object the host registered under the path, else a text file of that name (any extension) under src/Resources.
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (EngineHost.resources.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            string dir = EngineHost.ResourcesFolder == null ? null : Path.Combine(EngineHost.ResourcesFolder, Path.GetDirectoryName(path));
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                if (!f.EndsWith(".meta")) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(f) };
            return null;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => EngineHost.Write("[log] " + message);
        public static void LogWarning(object message) => EngineHost.Write("[warning] " + message);
        public static void LogError(object message) => EngineHost.Write("[error] " + message);
        public static void LogException(Exception exception) => EngineHost.Write("[exception] " + exception);
    }

    // A real HTTP GET on a background task; a coroutine may yield it until isDone.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        byte[] data;
        string err;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await client.GetAsync(url))
                    {
                        data = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { err = e.GetBaseException().Message; }
            });
        }

        public bool isDone => task.IsCompleted;
        // Frames take no real time here, so a frame waiting on the answer gives it up to a frame's time.
        internal bool WaitFrame() => task.Wait(TimeSpan.FromSeconds(EngineHost.FrameTime));
        public string error => isDone ? err : null;
        public string text => isDone && data != null ? Encoding.UTF8.GetString(data) : "";
    }
}
