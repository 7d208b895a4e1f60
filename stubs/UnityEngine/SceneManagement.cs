// Stand-in for UnityEngine.SceneManagement and AsyncOperation, written for this project: what a
// scene holds comes from the builder the host registers under its name; loads run at the end of
// the frame, single or additive, sync or async (progress stops at 0.9 until activation is allowed).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            completed?.Invoke(this);
        }

        internal static AsyncOperation Completed()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal readonly Engine.SceneData Data;

        internal Scene(Engine.SceneData data)
        {
            Data = data;
        }

        public string name => Data?.Name;
        public bool isLoaded => Data != null && Data.IsLoaded;
    }

    public static class SceneManager
    {
        private sealed class PendingLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Operation;
        }

        private static readonly List<(string name, Action build)> Registered = new List<(string, Action)>();
        private static readonly List<PendingLoad> Pending = new List<PendingLoad>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static void Reset()
        {
            Registered.Clear();
            Pending.Clear();
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        /// <summary>The host says what a scene holds; the order of registration is the build index.</summary>
        public static void Register(string name, Action build) => Registered.Add((name, build));

        public static int sceneCount => Engine.Scenes.Count(s => s.IsLoaded);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static Scene GetSceneByName(string name) => new Scene(Engine.Scenes.FirstOrDefault(s => s.Name == name));

        private static string NameOf(int buildIndex) => Registered[buildIndex].name;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Pending.Add(new PendingLoad {Name = sceneName, Mode = mode});

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(NameOf(sceneBuildIndex), mode);

        /// <summary>
        /// A scene that is not registered still gives an operation in this stub, which completes
        /// after the load logs its error, unlike Unity, which logs the error at once and returns
        /// null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var load = new PendingLoad {Name = sceneName, Mode = mode, Operation = new AsyncOperation()};
            Pending.Add(load);
            return load.Operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>
        /// The scene is unloaded at once and the operation returned is already done in this stub,
        /// unlike Unity, which unloads over later frames, so its operation is not done on return.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
            {
                return null;
            }

            Unload(scene.Data);
            return AsyncOperation.Completed();
        }

        private static void Unload(Engine.SceneData data)
        {
            Engine.UnloadScene(data);
            sceneUnloaded?.Invoke(new Scene(data));
            if (Engine.ActiveScene == data)
            {
                Engine.ActiveScene = Engine.Scenes.FirstOrDefault(s => s.IsLoaded);
            }
        }

        /// <summary>Called by the frame loop at the end of each frame.</summary>
        internal static void ProcessLoads()
        {
            foreach (var load in Pending.ToList())
            {
                // Progress goes from 0 straight to 0.9 in one frame in this stub, unlike Unity,
                // where it rises in steps while the scene loads.
                if (load.Operation != null && (load.Operation.progress < 0.9f || !load.Operation.allowSceneActivation))
                {
                    // An async load reads for one frame, then waits for activation.
                    load.Operation.progress = 0.9f;
                    continue;
                }

                Pending.Remove(load);
                Load(load.Name, load.Mode);
                load.Operation?.Complete();
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            int index = Registered.FindIndex(r => r.name == name);
            if (index < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }

            Debug.Log($"[scene] loading {name} ({mode})");
            if (mode == LoadSceneMode.Single)
            {
                foreach (var scene in Engine.Scenes.ToList())
                {
                    Unload(scene);
                }
            }

            // A single load's scene is the active one while its objects wake.
            var data = Engine.BuildScene(name, Registered[index].build, mode == LoadSceneMode.Single || Engine.ActiveScene == null);

            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
