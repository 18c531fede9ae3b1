// Stand-in for the Unity engine's player loop and its services (Time, Input, Screen, Application, PlayerPrefs,
// SceneManager): a plain frame loop that the console player and the tests drive, not a rebuild of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The frame loop: Awake, Start, Update, timers and coroutines, destruction and scene loads.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(Object owner, float time, Action action)> timers = new List<(Object, float, Action)>();
        static readonly List<(Object target, float time)> doomed = new List<(Object, float)>();
        static readonly List<Action> endOfFrame = new List<Action>();
        static string sceneToLoad;
        static bool building;

        /// <summary>Set by Application.Quit; the host stops running frames.</summary>
        public static bool quit;

        /// <summary>Errors the scripts threw; the loop goes on, as Unity's does.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Every object of the scene, active or not.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToList();

        public static void LoadScene(string name)
        {
            foreach (GameObject o in objects.ToList()) o.Kill();
            timers.Clear();
            doomed.Clear();
            endOfFrame.Clear();
            sceneToLoad = null;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject o in objects.ToList()) if (o.activeInHierarchy) Wake(o);
        }

        internal static void LoadAtEndOfFrame(string name) => sceneToLoad = name;

        /// <summary>Takes a prefab out of the scene: it is in play only once instantiated.</summary>
        public static void MakePrefab(GameObject prefab) => prefab.Tree().ToList().ForEach(o => objects.Remove(o));

        internal static void Add(GameObject root)
        {
            objects.AddRange(root.Tree());
            if (root.activeInHierarchy) Wake(root);
        }

        internal static void Wake(GameObject root)
        {
            if (building) return;
            foreach (GameObject o in root.Tree().Where(o => o.activeInHierarchy).ToList())
                foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                    if (!b.awoken && b)
                    {
                        b.awoken = true;
                        if (b is MonoBehaviour) Call(b, "Awake");
                        if (b is Animator a) a.Play();
                    }
        }

        public static void Frame()
        {
            Time.time += FrameTime;
            List<MonoBehaviour> scripts = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(s => s.awoken && s.enabled).ToList();
            foreach (MonoBehaviour s in scripts)
                if (!s.started && Live(s))
                {
                    s.started = true;
                    Call(s, "Start");
                }
            foreach (MonoBehaviour s in scripts) if (s.started && Live(s)) Call(s, "Update");

            for (var due = Due(); due.action != null; due = Due())
            {
                timers.Remove(due);
                if (due.owner) due.action();
            }
            List<Action> ends = endOfFrame.ToList();
            endOfFrame.Clear();
            ends.ForEach(a => a());
            foreach (var d in doomed.Where(d => d.time <= Time.time + 1e-4f).ToList())
            {
                doomed.Remove(d);
                if (d.target) d.target.Kill();
            }
            if (sceneToLoad != null) LoadScene(sceneToLoad);
        }

        static bool Live(MonoBehaviour s) => s && s.enabled && s.gameObject.activeInHierarchy;

        static (Object owner, float time, Action action) Due() =>
            timers.Where(t => t.time <= Time.time + 1e-4f).OrderBy(t => t.time).FirstOrDefault();

        internal static void Schedule(Object owner, float time, Action action) => timers.Add((owner, time, action));

        internal static void DestroyAt(Object target, float time) => doomed.Add((target, time));

        /// <summary>Steps a coroutine to its next yield and schedules the rest.</summary>
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            try
            {
                if (!owner || !routine.MoveNext()) return;
            }
            catch (Exception e)
            {
                Fail(e);
                return;
            }
            Action next = () => { if (owner) Step(owner, routine); };
            if (routine.Current is WaitForSeconds w) Schedule(owner, Time.time + w.seconds, next);
            else if (routine.Current is WaitForEndOfFrame) endOfFrame.Add(next);
            else Schedule(owner, Time.time + FrameTime / 2, next);
        }

        /// <summary>Calls a method without parameters by name, private ones too, if the script has it.</summary>
        internal static void Call(Object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException);
            }
        }

        static void Fail(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>Sends a message to every script on the object, as an animation event does.</summary>
        internal static void Send(GameObject target, string method) =>
            target.components.OfType<MonoBehaviour>().ToList().ForEach(s => Call(s, method));
    }

    public static class Time
    {
        public static float time;
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>Set by the host each frame.</summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    /// <summary>A phone's screen, 9 by 19.5.</summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 2340;
    }

    public static class Application
    {
        /// <summary>The folder is UNITY_PLAYER_DATA when it is set, so that tests can use a temporary one.</summary>
        public static string persistentDataPath => Folder(Environment.GetEnvironmentVariable("UNITY_PLAYER_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Pads"));

        public static string temporaryCachePath => Folder(Path.Combine(persistentDataPath, "cache"));

        static readonly HashSet<string> made = new HashSet<string>();

        static string Folder(string path)
        {
            if (made.Add(path)) Directory.CreateDirectory(path);
            return path;
        }

        public static void Quit() => Engine.quit = true;

        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
    }

    /// <summary>Kept in a file in persistentDataPath, so values last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> prefs;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Prefs
        {
            get
            {
                string file = FilePath;
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = File.Exists(file)
                        ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static int GetInt(string key) => Prefs.TryGetValue(key, out int v) ? v : 0;

        public static void SetInt(string key, int value)
        {
            if (HasKey(key) && GetInt(key) == value) return;
            Prefs[key] = value;
            Write();
        }

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Write();
        }

        /// <summary>Every change is written at once, so nothing is left to save.</summary>
        public static void Save() { }

        static void Write() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Registers the code that builds a scene, in place of a scene file.</summary>
        public static void AddScene(string name, System.Action build) => Engine.scenes[name] = build;

        /// <summary>At the end of the frame every object goes and the scene is built again.</summary>
        public static void LoadScene(string name) => Engine.LoadAtEndOfFrame(name);
    }
}
