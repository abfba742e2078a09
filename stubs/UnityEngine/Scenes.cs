// Stand-in for the engine's scene management and resources (UnityEngine.SceneManagement,
// UnityEngine.Resources). Scenes are not files here: LoadSceneAsync finishes on a later frame
// and raises sceneLoaded, where the host builds that scene's objects; they belong to that scene
// and UnloadScene destroys them. Resources reads the Resources folder copied to the output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        internal string m_Name;
        public string name => m_Name;
        public bool isLoaded => handle != 0 && SceneManager.s_Loaded.Contains(handle);
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<int> s_Loaded = new List<int>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op, int frame)> s_Pending = new List<(string, LoadSceneMode, AsyncOperation, int)>();
        private static int s_NextHandle = 1;
        private static Scene s_Active;
        private static Scene? s_Building;
        internal static float LevelLoadTime;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static Scene DontDestroyOnLoadScene = new Scene { handle = -1, m_Name = "DontDestroyOnLoad" };
        internal static Scene SceneForNewObjects => s_Building ?? s_Active;

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = default(Scene);
            s_Building = null;
            s_Named.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
            LevelLoadTime = 0;
        }

        public static Scene GetActiveScene() => s_Active;
        /// <summary>
        /// Always returns true and makes any scene active; Unity returns false for a scene that is
        /// not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene s) { s_Active = s; return true; }

        public static Scene CreateScene(string name)
        {
            Scene s = new Scene { handle = s_NextHandle++, m_Name = name };
            s_Loaded.Add(s.handle);
            return s;
        }

        private static readonly Dictionary<string, Scene> s_Named = new Dictionary<string, Scene>();

        /// <summary>Host: builds a scene's objects now, awaking them once the builder returns.</summary>
        public static Scene BuildScene(string name, Action<Scene> builder)
        {
            Scene s = CreateScene(name);
            s_Named[name] = s;
            Scene? outer = s_Building;
            s_Building = s;
            Host.BeginDeferredAwake();
            try { builder?.Invoke(s); }
            finally
            {
                s_Building = outer;
                Host.EndDeferredAwake();
            }
            return s;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add((sceneName, mode, op, Time.frameCount));
            return op;
        }

        internal static void ProcessLoads()
        {
            foreach (var p in s_Pending.Where(p => p.frame < Time.frameCount).ToList())
            {
                s_Pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                    foreach (int h in s_Loaded.ToList()) UnloadScene(h);
                Scene s = BuildScene(p.name, scene => sceneLoaded?.Invoke(scene, p.mode));
                if (p.mode == LoadSceneMode.Single) s_Active = s;
                LevelLoadTime = Time.time;
                p.op.isDone = true;
            }
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName)
        {
            Scene s = s_Named.TryGetValue(sceneName, out Scene found) && s_Loaded.Contains(found.handle) ? found : default(Scene);
            if (!s.IsValid()) return false;
            UnloadScene(s.handle);
            return true;
        }

        private static void UnloadScene(int handle)
        {
            Scene s = new Scene { handle = handle };
            foreach (GameObject g in Host.Objects.Where(g => g.m_Scene.handle == handle && g.transform.parent == null).ToList())
                Host.DestroyNow(g);
            s_Loaded.Remove(handle);
            string name = s_Named.FirstOrDefault(kv => kv.Value.handle == handle).Key;
            if (name != null) { s.m_Name = name; s_Named.Remove(name); }
            sceneUnloaded?.Invoke(s);
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder the build copies src/Resources into.</summary>
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            List<Object> found = new List<Object>();
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                // Only .wav files are read, and only when AudioClip is the requested type; any
                // other file or type yields nothing, unlike Unity, which loads every asset type.
                if (typeof(AudioClip).IsAssignableFrom(systemTypeInstance) && file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
                    found.Add(AudioClip.FromWav(file));
            }
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        /// <summary>
        /// Returns an operation that is already done and frees nothing; Unity unloads unreferenced
        /// assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}
