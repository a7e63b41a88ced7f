// Stand-in for the Unity engine: the host API that builds scenes, steps frames and feeds input (not an engine type the scripts use).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameTime = 1f / 30f;
        public static int ScreenWidth = 800, ScreenHeight = 480;
        public static SystemLanguage SystemLanguage = SystemLanguage.English;
        public static string PlayerPrefsFile, LastOpenedUrl;
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Log = new List<string>();
        public static event Action OnReset;
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static string resourcesFolder;

        public static string ResourcesFolder
        {
            get
            {
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); resourcesFolder == null && d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) resourcesFolder = Path.Combine(d.FullName, "src", "Resources");
                return resourcesFolder;
            }
            set => resourcesFolder = value;
        }

        public static IEnumerable<GameObject> SceneObjects => Runtime.objects.FindAll(g => !g.destroyed && !g.IsPrefab);

        public static void RegisterScene(string name, Action build) => Runtime.scenes[name] = build;
        public static void Build(Action build) => Runtime.Build(build);
        public static GameObject CreatePrefab(string name) => new GameObject(name) { prefabRoot = true };
        public static void LoadScene(string name) => Runtime.RunLoad(name, false);

        public static void Step() => Runtime.Frame(FrameTime);
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - FrameTime * 0.001f;
            while (Time.realtimeSinceStartup < end && !QuitRequested) Step();
        }

        public static void PressKey(KeyCode k) => Input.Queued(0).keys.Add(k);
        public static void Tap(Vector2 screenPos) => Swipe(screenPos, screenPos);
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Input.Queued(0).Touch(from, TouchPhase.Began);
            if (from != to) Input.Queued(1).Touch(to, TouchPhase.Moved);
            Input.Queued(from != to ? 2 : 1).Touch(to, TouchPhase.Ended);
        }

        // An NGUI-style click on the live object of that name (the most recently activated one).
        public static bool Click(string objectName)
        {
            GameObject best = null;
            foreach (GameObject g in Runtime.objects)
                if (g.name == objectName && g.IsLive && (best == null || g.activatedStamp > best.activatedStamp)) best = g;
            if (best == null)
            {
                Debug.Log("Click: no active object named '" + objectName + "'");
                return false;
            }
            best.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            if (!best.destroyed) best.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        public static void PauseApplication() => SendToAll("OnApplicationPause", true);
        public static void ResumeApplication() => SendToAll("OnApplicationPause", false);
        internal static void SendToAll(string message, object arg)
        {
            foreach (GameObject g in Runtime.objects.ToArray())
                if (g.IsLive) Runtime.Send(g, message, arg);
        }

        public static void RegisterResource(string path, Object obj) => resources[path] = obj;
        public static void Seed(int seed) => Random.rng = new System.Random(seed);

        public static void Reset()
        {
            Runtime.Clear();
            resources.Clear();
            Log.Clear();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            PlayerPrefs.Reset();
            Application.loadedLevelNameField = "";
            Application.targetFrameRate = -1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            FrameTime = 1f / 30f;
            ScreenWidth = 800;
            ScreenHeight = 480;
            SystemLanguage = SystemLanguage.English;
            LastOpenedUrl = null;
            QuitRequested = false;
            Seed(0);
            OnReset?.Invoke();
        }

        internal static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Log.Add(line);
            if (Log.Count > 20000) Log.RemoveRange(0, 5000);
        }
    }
}
