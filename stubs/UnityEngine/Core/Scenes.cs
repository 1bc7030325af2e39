// Stand-in for UnityEngine.SceneManagement: scenes are object trees in Scenes/<name>.json (DESIGN §3),
// switched at the end of the frame in which they were asked for.
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Only Single exists in this stub; Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static string _active = "", _asked;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = _active };
        public static void LoadScene(string sceneName) => _asked = sceneName;

        internal static void Reset() { _active = ""; _asked = null; }

        internal static void SwitchIfAsked()
        {
            if (_asked == null) return;
            var name = _asked;
            _asked = null;
            var file = Path.Combine(System.AppContext.BaseDirectory, "Scenes", name + ".json");
            if (!File.Exists(file)) { Debug.LogError($"Scene '{name}' couldn't be loaded: no {file}"); return; }
            foreach (var go in World.SceneRoots.ToList()) World.DestroyNow(go);
            var roots = ObjectTree.Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement, name);
            foreach (var root in roots)
            {
                foreach (var g in World.Tree(root)) g._isAsset = false;
                World.SceneRoots.Add(root);
            }
            _active = name;
            foreach (var root in roots) if (root.IsLiveActive) World.Activate(root);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
