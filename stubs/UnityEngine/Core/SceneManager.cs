// Stand-in for Unity's UnityEngine.SceneManagement (engine not rebuilt): SceneManager, Scene, LoadSceneMode.
// Loading a scene destroys the objects not kept by DontDestroyOnLoad and runs the builder the host registered
// with EngineHook.RegisterScene; build indices come from EngineHook.SceneNames.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        internal int handle => m_Handle;
        SceneManager.SceneData Data => SceneManager.GetData(m_Handle);

        public string name => Data?.name;
        /// <summary>
        /// The path is always made up under Assets/Scenes here; Unity returns the scene's real
        /// asset path.
        /// </summary>
        public string path => Data != null ? "Assets/Scenes/" + Data.name + ".unity" : null;
        public int buildIndex => Data != null ? Data.buildIndex : -1;
        public bool isLoaded => Data != null && Data.isLoaded;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineHook.s_GameObjects)
                if (!go.m_Destroyed && go.transform.parent == null && go.m_SceneHandle == m_Handle) list.Add(go);
            return list.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public override string ToString() => name ?? "(invalid scene)";
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public int buildIndex;
            public bool isLoaded;
        }

        sealed class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public SceneLoadOperation op;
            public int frames;
        }

        sealed class SceneLoadOperation : AsyncOperation
        {
            internal void Done() { SetDone(); }
        }

        internal const int DontDestroyOnLoadHandle = 1;
        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static readonly List<PendingLoad> s_Async = new List<PendingLoad>();
        static int s_NextHandle;
        static int s_ActiveHandle;
        static int s_LoadingHandle;

        public static event Action<Scene, Scene> activeSceneChanged;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Async.Clear();
            s_Scenes[DontDestroyOnLoadHandle] = new SceneData { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
            s_NextHandle = 2;
            // the scene that is open before the host loads one
            var first = new SceneData { handle = s_NextHandle++, name = "Untitled", buildIndex = -1, isLoaded = true };
            s_Scenes[first.handle] = first;
            s_ActiveHandle = first.handle;
            s_LoadingHandle = 0;
        }

        internal static SceneData GetData(int handle) => s_Scenes.TryGetValue(handle, out SceneData d) ? d : null;

        internal static int HandleForNewObjects => s_LoadingHandle != 0 ? s_LoadingHandle : s_ActiveHandle;



        public static Scene GetActiveScene() => new Scene(s_ActiveHandle);


        // Like Unity: only loaded scenes are found; otherwise an invalid scene (buildIndex -1).
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_Scenes.Values)
                if (d.isLoaded && d.handle != DontDestroyOnLoadHandle && (d.name == name || d.name == System.IO.Path.GetFileNameWithoutExtension(name ?? "")))
                    return new Scene(d.handle);
            return new Scene(0);
        }



        static string NameOf(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= EngineHook.SceneNames.Count)
            {
                Debug.LogError("Scene with build index " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return EngineHook.SceneNames[buildIndex];
        }

        static bool CanLoad(string name)
        {
            if (name != null && (EngineHook.HasSceneBuilder(name) || EngineHook.SceneNames.Contains(name))) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return false;
        }

        // Loaded at the start of the next frame, as Unity does.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return;
            s_Pending.Add(new PendingLoad { name = sceneName, mode = mode });
        }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            string n = NameOf(sceneBuildIndex);
            if (n != null) LoadScene(n, mode);
        }

        // Progress goes 0 -> 0.9 over a few frames; the scene is then activated (if allowSceneActivation) and isDone.
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CanLoad(sceneName)) return null;
            var p = new PendingLoad { name = sceneName, mode = mode, op = new SceneLoadOperation() };
            s_Async.Add(p);
            return p.op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            string n = NameOf(sceneBuildIndex);
            return n == null ? null : LoadSceneAsync(n, mode);
        }

        internal static void ProcessPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                PendingLoad p = s_Pending[0];
                s_Pending.RemoveAt(0);
                DoLoad(p.name, p.mode);
            }
        }

        internal static void AdvanceAsyncLoads()
        {
            if (s_Async.Count == 0) return;
            PendingLoad p = s_Async[0]; // one at a time, in order
            p.frames++;
            if (p.op.progress < 0.9f)
            {
                // Progress rises a fixed 0.3 per frame here, whereas Unity's progress follows the
                // actual loading work.
                p.op.SetProgress(Math.Min(0.9f, p.frames * 0.3f));
                return;
            }
            if (!p.op.allowSceneActivation) return;
            s_Async.RemoveAt(0);
            DoLoad(p.name, p.mode);
            p.op.Done();
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            Scene old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in EngineHook.s_GameObjects.ToArray())
                {
                    if (go.m_Destroyed || go.transform.parent != null) continue;
                    if (go.m_SceneHandle == 0 || go.m_SceneHandle == DontDestroyOnLoadHandle) continue;
                    EngineHook.DestroyNow(go);
                }
                EngineHook.Purge();
                foreach (SceneData d in new List<SceneData>(s_Scenes.Values))
                {
                    if (d.handle == DontDestroyOnLoadHandle) continue;
                    d.isLoaded = false;
                    s_Scenes.Remove(d.handle);
                }
            }

            var sd = new SceneData { handle = s_NextHandle++, name = name, buildIndex = EngineHook.SceneNames.IndexOf(name), isLoaded = true };
            s_Scenes[sd.handle] = sd;
            if (mode == LoadSceneMode.Single)
            {
                s_ActiveHandle = sd.handle;
                Time.s_SceneLoadTime = Time.s_Time;
            }
            EngineHook.TryGetSceneBuilder(name, out Action builder);
            int prevLoading = s_LoadingHandle;
            s_LoadingHandle = sd.handle;
            try { EngineHook.Build(builder); }
            finally { s_LoadingHandle = prevLoading; }

            Scene scene = new Scene(sd.handle);
            // The engine logs what a listener throws, as Unity does, and goes on.
            if (mode == LoadSceneMode.Single && activeSceneChanged != null)
                foreach (Action<Scene, Scene> h in activeSceneChanged.GetInvocationList())
                    try { h(old, scene); } catch (Exception e) { Debug.LogException(e); }
            if (sceneLoaded != null)
                foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                    try { h(scene, mode); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
