// Stand-in for Unity's UnityEngine.SceneManagement: scenes are build actions the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public sealed class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static string pending;
        static AsyncOperation pendingOp;
        static Scene active = new Scene { name = "", buildIndex = -1 };

        /// <summary>Host: registers the code that builds the named scene; its build index is the registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        /// <summary>Destroys every object of the current scene and builds the named one at once.</summary>
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            PlayerLoop.DestroyScene();
            active = new Scene { name = name, buildIndex = index };
            scenes[index].build();
            PlayerLoop.SendToAll("OnLevelWasLoaded", new object[] { index });
        }

        /// <summary>Loads the scene at the end of the current frame.</summary>
        public static AsyncOperation LoadSceneAsync(string name)
        {
            pending = name;
            return pendingOp = new AsyncOperation();
        }

        public static Scene GetActiveScene() => active;

        internal static void LoadPending()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            LoadScene(name);
            pendingOp.isDone = true;
        }

        internal static void Reset() { scenes.Clear(); pending = null; active = new Scene { name = "", buildIndex = -1 }; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
    }
}
