// Stand-in for the engine (UnityEngine.SceneManagement): scenes by name, AsyncOperation.
// Scenes have no content here: loading a scene makes an empty scene of that name; a Single load makes it the only
// (and active) scene and the objects of the scenes it replaces move into it (there is no scene data to reload them from).
// Build indices are given in the order scenes are first named; the first scene ("Main") has index 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Stays 0 until the operation finishes, then jumps to 1; Unity reports values in between
        /// while loading.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly int _h;
        internal Scene(int handle) { _h = handle; }
        SceneManager.Data D => SceneManager.Get(_h);
        public int handle => _h;
        public string name => D?.name;
        public string path => D?.path;
        public int buildIndex => D?.buildIndex ?? -1;
        public bool isLoaded => D != null && D.loaded;
        public bool IsValid() => D != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { int h = _h; return EngineLoop._objects.Where(g => g.transform._parent is null && g._scene == h).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a._h == b._h;
        public static bool operator !=(Scene a, Scene b) => a._h != b._h;
        public bool Equals(Scene o) => _h == o._h;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => _h;
    }

    public static class SceneManager
    {
        internal class Data { public int handle, buildIndex; public string name, path; public bool loaded; }
        static readonly List<Data> _all = new List<Data>();
        static readonly List<string> _buildOrder = new List<string>();
        static int _active, _nextHandle;
        internal const int DontDestroyScene = -1;
        internal static int ActiveHandle => _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() => Reset();
        internal static void Reset()
        {
            _all.Clear(); _buildOrder.Clear(); _nextHandle = 0;
            _all.Add(new Data { handle = DontDestroyScene, buildIndex = -1, name = "DontDestroyOnLoad", path = "", loaded = true });
            _active = New("Main").handle;
        }
        internal static Data Get(int h) => _all.FirstOrDefault(d => d.handle == h && h != 0);
        static IEnumerable<Data> Loaded => _all.Where(d => d.loaded && d.handle != DontDestroyScene);
        static string NameOf(string nameOrPath)
        {
            var n = nameOrPath.Substring(nameOrPath.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            return n.EndsWith(".unity") ? n.Substring(0, n.Length - 6) : n;
        }
        static int BuildIndex(string name)
        {
            int i = _buildOrder.IndexOf(name);
            if (i < 0) { _buildOrder.Add(name); i = _buildOrder.Count - 1; }
            return i;
        }
        static Data New(string nameOrPath)
        {
            var d = new Data { handle = ++_nextHandle, name = NameOf(nameOrPath), path = nameOrPath, loaded = true };
            d.buildIndex = BuildIndex(d.name);
            _all.Add(d);
            return d;
        }
        static string ByIndex(int buildIndex) => buildIndex >= 0 && buildIndex < _buildOrder.Count ? _buildOrder[buildIndex] : "Scene" + buildIndex;

        public static int sceneCount => Loaded.Count();
        public static Scene GetActiveScene() => new Scene(_active);
        public static Scene GetSceneAt(int index) => new Scene(Loaded.ElementAt(index).handle);
        public static Scene GetSceneByName(string name) => new Scene(Loaded.FirstOrDefault(d => d.name == name || d.path == name)?.handle ?? 0);
        public static Scene GetSceneByPath(string scenePath) => new Scene(Loaded.FirstOrDefault(d => d.path == scenePath)?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(Loaded.FirstOrDefault(d => d.buildIndex == buildIndex)?.handle ?? 0);

        /// <summary>
        /// Takes effect at once, before this call returns, and accepts any name; Unity loads the
        /// scene at the next frame and fails for a scene that is not in the build.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var d = New(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.Where(o => o != d).ToList())
                {
                    foreach (var g in EngineLoop._objects.Where(g => g._scene == old.handle)) g._scene = d.handle;
                    old.loaded = false; _all.Remove(old);
                }
                _active = d.handle;
                Time.timeSinceLevelLoad = 0f;
            }
            sceneLoaded?.Invoke(new Scene(d.handle), mode);
        }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(ByIndex(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            EngineLoop._nextFrame.Add(() => { LoadScene(sceneName, mode); op.isDone = true; });
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(ByIndex(sceneBuildIndex), mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Unload(GetSceneByBuildIndex(sceneBuildIndex));
        public static AsyncOperation UnloadSceneAsync(Scene scene) => Unload(scene);
        static AsyncOperation Unload(Scene scene)
        {
            var d = Get(scene._h);
            if (d == null || !d.loaded || sceneCount <= 1) return null;
            var op = new AsyncOperation();
            EngineLoop._nextFrame.Add(() =>
            {
                foreach (var g in scene.GetRootGameObjects()) Object.Destroy(g);
                d.loaded = false; _all.Remove(d);
                if (_active == d.handle) _active = Loaded.First().handle;
                op.isDone = true;
            });
            return op;
        }

        /// <summary>
        /// A non-root object or an invalid scene is silently ignored here, whereas Unity rejects it
        /// with an error.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go && scene.IsValid() && go.transform._parent is null) go._scene = scene._h;
        }
    }
}
