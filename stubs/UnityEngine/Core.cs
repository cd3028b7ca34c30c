// Stand-in for the Unity engine: time, logging and the scene list that the host fills.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>Unscaled time of the frames run so far (frames are simulated, so "real" time advances with them).</summary>
        public static float realtimeSinceStartup => unscaledTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        /// <summary>Where the log goes; the host writes it to standard output.</summary>
        public static Action<LogType, string> Sink = (type, message) => Console.Error.WriteLine("[" + type + "] " + message);

        public static void Log(object message) { Sink(LogType.Log, Convert.ToString(message)); }
        public static void LogWarning(object message) { Sink(LogType.Warning, Convert.ToString(message)); }
        public static void LogError(object message) { Sink(LogType.Error, Convert.ToString(message)); }
        public static void LogException(Exception exception) { Sink(LogType.Exception, exception.ToString()); }
        /// <summary>
        /// Both draw methods do nothing in this stub, while Unity shows the line or ray in the
        /// Scene view for the given duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal LoadedScene data;
        internal Scene(LoadedScene d) { data = d; }
        public string name => data?.Name;
        /// <summary>
        /// Gives the scene's name here; in Unity, path is the scene's asset path relative to the
        /// project folder.
        /// </summary>
        public string path => data?.Name;
        public int buildIndex => data?.BuildIndex ?? -1;
        public bool isLoaded => data != null && data.Loaded;
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return GameObject.Live.Where(g => g.transform.parent == null && g.sceneValue.data == d).ToArray();
        }
        public bool Equals(Scene o) { return data == o.data; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return data?.GetHashCode() ?? 0; }
    }

    internal class LoadedScene
    {
        public string Name;
        public int BuildIndex;
        public bool Loaded;
    }

    public static partial class SceneManager
    {
        /// <summary>The scenes the host knows, by name: each builds its root objects when loaded.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static readonly List<LoadedScene> loaded = new List<LoadedScene>();
        static LoadedScene active, building;
        internal static readonly Scene DontDestroyScene = new Scene(new LoadedScene { Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true });

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static Scene SceneForNewObjects
        {
            get
            {
                if (building != null) return new Scene(building);
                if (active == null) { active = new LoadedScene { Name = "Untitled", BuildIndex = -1, Loaded = true }; loaded.Add(active); }
                return new Scene(active);
            }
        }

        public static int sceneCount => loaded.Count;
        public static Scene GetActiveScene() { var _ = SceneForNewObjects; return new Scene(active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene();
            active = scene.data;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.Name == name)); }
        public static Scene CreateScene(string name)
        {
            var d = new LoadedScene { Name = name, BuildIndex = -1, Loaded = true };
            loaded.Add(d);
            return new Scene(d);
        }
        /// <summary>
        /// Here the root of whatever object is given is moved, whereas Unity accepts only a root
        /// GameObject and reports an error for a child.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { go.transform.root.gameObject.sceneValue = scene; }

        /// <summary>
        /// The load finishes within this call, so the old scene's objects are gone when it returns;
        /// in Unity, LoadScene completes the load in the next frame.
        /// </summary>
        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(string name, LoadSceneMode mode) { Load(name, mode); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            if (!Scenes.ContainsKey(name)) { NotKnown(name); return null; }
            var op = new AsyncOperation();
            EngineLoop.AtEndOfFrame(() => { Load(name, mode); op.Complete(); });
            return op;
        }
        /// <summary>
        /// This stub schedules the unload for any scene, while Unity returns null for an invalid
        /// scene and refuses to unload the only loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            EngineLoop.AtEndOfFrame(() => { Unload(scene.data); op.Complete(); });
            return op;
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (!Scenes.TryGetValue(name, out var build)) { NotKnown(name); return; }
            if (mode == LoadSceneMode.Single)
                foreach (var s in loaded.ToList()) Unload(s);
            var d = new LoadedScene { Name = name, BuildIndex = Scenes.Keys.ToList().IndexOf(name) };
            loaded.Add(d);
            if (mode == LoadSceneMode.Single || active == null) active = d;
            building = d;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = null; }
            d.Loaded = true;
            foreach (var root in new Scene(d).GetRootGameObjects()) root.ActivateTree();
            sceneLoaded?.Invoke(new Scene(d), mode);
        }

        internal static bool IsBuilding(Scene scene) { return building != null && scene.data == building; }

        static void NotKnown(string name)
        {
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (the host knows no such scene).");
        }

        static void Unload(LoadedScene d)
        {
            if (d == null) return;
            foreach (var go in GameObject.Live.Where(g => g.transform.parent == null && g.sceneValue.data == d).ToList()) go.DestroyTree();
            loaded.Remove(d);
            d.Loaded = false;
            if (active == d) active = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(d));
        }
    }
}
