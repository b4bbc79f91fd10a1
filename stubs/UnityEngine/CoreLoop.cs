// Stand-in for Unity's player loop (frames, Time, coroutines, Invoke, scene loading) and its small
// static services (Debug, Application, Handheld, Input, Display): own code written from this
// project's callers. EngineLoop is the frame driver that the host and the tests run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<(Object obj, float time)> destroyLater = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static float fixedAccumulator;
        static string pendingScene;

        internal static bool deferAwake;
        internal static bool buildingAsset;
        internal static readonly List<Component> deferred = new List<Component>();

        /// <summary>Raised once a frame after Update and the coroutines, with the frame's delta time.</summary>
        public static event Action<float> Tick;
        /// <summary>Raised by Reset: stand-ins with static state clear it here.</summary>
        public static event Action OnReset;
        /// <summary>Every line that a stand-in prints (logs, opened URLs, vibrations).</summary>
        public static event Action<string> Printed;
        /// <summary>Exceptions thrown inside messages, coroutines and invokes, logged as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool WriteToConsole = true;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static void Unregister(GameObject go) { objects.Remove(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(n => !n.destroyed).ToList(); }

        public static void Output(string line)
        {
            if (WriteToConsole) Console.WriteLine(line);
            Printed?.Invoke(line);
        }

        /// <summary>Runs one frame: starts, fixed steps, Update, coroutines, invokes, tweens, destroys, scene load.</summary>
        public static void Step(float dt = 0.02f)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            var actions = nextFrame.ToList();
            nextFrame.Clear();
            foreach (var action in actions) Guard(action);

            Send(null);
            fixedAccumulator += dt;
            // Every whole fixed step owed is run, with no cap like Unity's Time.maximumDeltaTime.
            // For example, Step(1f) adds 1.0 to the accumulator and runs 50 FixedUpdates, and the
            // 1e-5 slack lets float rounding still count the 50th step.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
            }
            Time.deltaTime = dt;
            Send("Update");
            RunRoutines();
            RunInvokes();
            Tick?.Invoke(dt);
            Send("LateUpdate");
            foreach (var item in destroyLater.Where(n => n.time <= Time.time).ToList())
            {
                destroyLater.Remove(item);
                Object.DestroyNow(item.obj);
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                LoadSceneNow(scene);
            }
        }

        public static void Run(float seconds, float dt = 0.02f)
        {
            int frames = Mathf.RoundToInt(seconds / dt);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        public static void NextFrame(Action action)
        {
            nextFrame.Add(action);
        }

        /// <summary>Sends OnApplicationPause to every active component that has it.</summary>
        public static void SendApplicationPause(bool pause)
        {
            foreach (var c in ActiveComponents())
            {
                Messages.Send(c, "OnApplicationPause", pause);
            }
        }

        /// <summary>Destroys every object and clears the loop, for a fresh start between tests.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList())
            {
                if (!go.destroyed && go.transform.parent == null) Object.DestroyNow(go);
            }
            objects.Clear();
            nextFrame.Clear();
            destroyLater.Clear();
            routines.Clear();
            invokes.Clear();
            deferred.Clear();
            Errors.Clear();
            deferAwake = false;
            buildingAsset = false;
            pendingScene = null;
            fixedAccumulator = 0;
            Time.time = 0;
            Time.frameCount = 0;
            OnReset?.Invoke();
        }

        /// <summary>Builds a prefab: objects made in build are assets, outside every scene, never awoken.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool old = buildingAsset;
            buildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                buildingAsset = old;
            }
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        /// <summary>Unloads every object not kept by DontDestroyOnLoad, then builds the scene; Awakes run after the build.</summary>
        public static void LoadSceneNow(string name)
        {
            // The newest objects go first.
            foreach (var go in Enumerable.Reverse(objects.ToList()))
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Object.DestroyNow(go);
            }
            SceneManager.activeScene = new Scene(name);
            deferAwake = true;
            try
            {
                SceneManager.Build(name);
            }
            finally
            {
                deferAwake = false;
            }
            var list = deferred.ToList();
            deferred.Clear();
            foreach (var c in list)
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy) c.Wake();
            }
            Output("Scene loaded: " + name);
        }

        static IEnumerable<Component> ActiveComponents()
        {
            foreach (var go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToList())
                {
                    if (!c.destroyed && c.awoken && c.IsEnabled) yield return c;
                }
            }
        }

        /// <summary>Calls the message on every active component, after its Start when that hasn't run yet.</summary>
        static void Send(string message)
        {
            foreach (var c in ActiveComponents().ToList())
            {
                if (c.destroyed || !c.gameObject.activeInHierarchy || !c.IsEnabled) continue;
                if (!c.started)
                {
                    c.started = true;
                    Messages.Send(c, "Start");
                }
                if (message != null) Messages.Send(c, message);
            }
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void DestroyLater(Object obj, float time)
        {
            destroyLater.Add((obj, time));
        }

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waiting;
            public Coroutine handle;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Finish(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
        }

        static void RunRoutines()
        {
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
                {
                    Finish(r);
                    continue;
                }
                if (IsWaiting(r)) continue;
                Advance(r);
            }
        }

        static bool IsWaiting(Routine r)
        {
            switch (r.waiting)
            {
                case AsyncOperation op:
                    return !op.isDone;
                case Coroutine c:
                    return !c.done;
                default:
                    return false;
            }
        }

        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(r);
                    return;
                }
                if (!moved)
                {
                    r.stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                r.waiting = current;
                return;
            }
            Finish(r);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(n => n.owner == owner && n.method == method);
        }

        static void RunInvokes()
        {
            foreach (var item in invokes.Where(n => n.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(item);
                if (item.owner == null) continue;
                Messages.Send(item.owner, item.method);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        /// <summary>
        /// This is fixed at 0.02 seconds with no setter, while Unity lets scripts assign
        /// Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// A bare AsyncOperation here is always done, so a coroutine that yields one resumes at the
        /// next coroutine pass. Only subclasses, such as the web request's operation, report real
        /// progress.
        /// </summary>
        public virtual bool isDone { get { return true; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineLoop.Output(Convert.ToString(message));
        }

        public static void LogWarning(object message)
        {
            EngineLoop.Output("Warning: " + message);
        }

        public static void LogError(object message)
        {
            EngineLoop.Output("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            EngineLoop.Errors.Add(exception);
            EngineLoop.Output("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>The user's save folder: GAME_DATA_PATH, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(dataPath))
                    {
                        dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ArenaGame");
                    }
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath is read-only; here a host may assign it. The getter also
            // creates the folder on every read.
            set { dataPath = value; }
        }

        /// <summary>The bundle id: GAME_IDENTIFIER, else a placeholder id.</summary>
        public static string identifier { get; } = Environment.GetEnvironmentVariable("GAME_IDENTIFIER") ?? "com.example.arenagame";

        public static void OpenURL(string url)
        {
            EngineLoop.Output("OpenURL: " + url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            EngineLoop.Output("Vibrate");
        }
    }

    /// <summary>
    /// The members' numeric values differ from Unity's KeyCode, where Space is 32 and A is 97. Code
    /// that casts key codes to or from int sees other numbers here.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>
        /// This has no setter and always reads as the default vector (all zeros), unlike Unity,
        /// which reports the pointer position.
        /// </summary>
        public static Vector3 mousePosition { get; }

        /// <summary>The key counts as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            down.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
        }
    }

    public class Display
    {
        public bool active { get; private set; }

        public Display(bool active = true)
        {
            this.active = active;
        }

        public void Activate()
        {
            active = true;
        }

        public static Display[] displays { get; set; } = { new Display() };
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static Scene activeScene;

        /// <summary>The host registers how each scene's objects are built.</summary>
        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        internal static void Build(string name)
        {
            // A scene name that was never registered throws KeyNotFoundException here. Unity
            // instead logs an error that the scene cannot be loaded.
            builders[name]();
        }
    }
}
