// Stand-in for the Unity engine: UnityEngine.SceneManagement.
// Hook for the host: SceneManager.SceneBuilder = name => { ...create the scene's root objects... };
// LoadScene/LoadSceneAsync(name) end every object of the scene before (all but DontDestroyOnLoad ones)
// at the start of the next frame, then call SceneBuilder(name) to build the named scene.
using System;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public string name { get; }
        public int handle { get; }
        public int buildIndex => -1;
        public bool isLoaded => name != null;
        public string path => name == null ? "" : "Assets/Scenes/" + name + ".unity";
        public bool IsValid() => name != null;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        /// <summary>Builds the named scene's root objects; set by the host (the Player).</summary>
        public static Action<string> SceneBuilder;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static Scene _active = new Scene("", 1);
        static int _handles = 2;
        static (string name, LoadSceneMode mode, AsyncOperation op)? _pending;
        internal static readonly Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1);

        static SceneManager()
        {
            PlayerLoop.BeforeFrame += ProcessPending;
            PlayerLoop.Pending.Add(() => _pending.HasValue);
        }

        public static Scene GetActiveScene() => _active;
        public static int sceneCount => 1;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => _pending = (sceneName, mode, null);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            _pending = (sceneName, mode, op);
            return op;
        }

        static void ProcessPending()
        {
            if (!_pending.HasValue) return;
            var (name, mode, op) = _pending.Value;
            if (op != null && !op.allowSceneActivation) { op.Progress = 0.9f; return; }
            _pending = null;
            if (mode == LoadSceneMode.Single)
                foreach (var go in GameObject.All.ToArray())
                    if (go.transform.parent == null && !go._dontDestroy) Object.DestroyNow(go);
            _active = new Scene(name, _handles++);
            Time.LevelLoaded();
            // As in the engine, a fault in a scene's start or a handler is logged and the loop goes on.
            try
            {
                if (SceneBuilder != null) SceneBuilder(name);
                else Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene table");
            }
            catch (Exception ex) { Debug.LogException(ex); }
            if (sceneLoaded != null)
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try { handler(_active, mode); }
                    catch (Exception ex) { Debug.LogException(ex); }
                }
            if (op != null) op.Finished = true;
        }
    }
}
