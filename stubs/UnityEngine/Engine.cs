// Stand-in for Unity's player loop, written for this project (no Unity API of this name): the
// host program drives it. It holds every live object and scene, sends the messages (Awake,
// OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy ...) in the script
// execution order the host sets, runs coroutines, Invoke and deferred Destroy, and advances game
// time by a fixed 0.02 s a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Unlike Unity, where frame length varies, every frame here lasts exactly this long, so
        /// game time after n frames is n × 0.02 s.
        /// </summary>
        public const float FrameTime = 0.02f;

        /// <summary>Script execution order by component type (lower first); the host sets it.</summary>
        public static Func<Type, int> ExecutionOrder = t => 0;

        /// <summary>Where Application.persistentDataPath points; the host sets it.</summary>
        public static string DataFolder;

        /// <summary>Where Application.dataPath points (Resources and StreamingAssets inside); the host sets it, the program's folder when null.</summary>
        public static string AssetsFolder;

        /// <summary>Exceptions thrown by game code inside a message, logged as Unity does.</summary>
        public static int ErrorCount;

        /// <summary>Runs after FixedUpdate each frame (2D physics steps here).</summary>
        internal static event Action FixedStep;

        /// <summary>Runs after Update and the coroutines each frame (tweens step here).</summary>
        internal static event Action AfterUpdate;

        /// <summary>Raised by Reset so that stand-ins holding state of their own clear it.</summary>
        internal static event Action Resetting;

        internal sealed class SceneData
        {
            public string Name;
            public bool IsLoaded;
            public readonly List<GameObject> Roots = new List<GameObject>();
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
        }

        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static SceneData ActiveScene;
        internal static SceneData PersistentScene;
        private static SceneData _sceneBeingBuilt;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> Behaviours = new List<Component>();
        private static List<Component> _sorted;
        private static readonly List<Component> PendingStart = new List<Component>();
        private static readonly List<(Object obj, float due)> PendingDestroy = new List<(Object, float)>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();
        private static int _suspendActivation;
        private static int _sequence;

        /// <summary>Forgets every object and scene and starts the clock again (a fresh start of the program).</summary>
        public static void Reset(string dataFolder, string assetsFolder = null)
        {
            // The previous run's objects are torn down as at the end of a run (OnDisable, OnDestroy),
            // so that nothing of theirs stays subscribed to static events: the loaded scenes' first,
            // then those kept across scenes (which the scenes' objects may still reach on the way out).
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null).OrderBy(g => g.OwnScene == PersistentScene).ToList())
            {
                DestroyNow(go);
            }

            Objects.Clear();
            Behaviours.Clear();
            _sorted = null;
            PendingStart.Clear();
            PendingDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Scenes.Clear();
            SceneManagement.SceneManager.Reset();
            _suspendActivation = 0;
            ErrorCount = 0;
            DataFolder = dataFolder;
            AssetsFolder = assetsFolder;
            PlayerPrefs.Reload();
            Time.Reset();
            ActiveScene = null;
            PersistentScene = new SceneData {Name = "DontDestroyOnLoad", IsLoaded = true};
            Resetting?.Invoke();
        }

        // ---- objects and components ----

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
            AddRoot(go, null);
        }

        internal static IEnumerable<GameObject> AllGameObjects() => Objects.Where(o => !o.Destroyed).ToList();

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            scene ??= _sceneBeingBuilt ?? ActiveScene ?? PersistentScene;
            go.OwnScene = scene;
            scene.Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            go.OwnScene?.Roots.Remove(go);
            go.OwnScene = null;
        }

        internal static void MoveToPersistentScene(GameObject root)
        {
            if (root.OwnScene == PersistentScene || root.transform.parent != null)
            {
                return;
            }

            RemoveRoot(root);
            AddRoot(root, PersistentScene);
        }

        internal static Component CreateComponent(GameObject owner, Type type, bool activate)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Owner = owner;
            component.Sequence = ++_sequence;
            Serializer.FillDefaults(component);
            owner.Components.Add(component);
            if (HasAnyMessage(type))
            {
                Behaviours.Add(component);
                _sorted = null;
            }

            if (activate && _suspendActivation == 0 && owner.activeInHierarchy)
            {
                Activate(component);
            }

            return component;
        }

        private static bool HasAnyMessage(Type type) => typeof(Behaviour).IsAssignableFrom(type);

        private static void Activate(Component c)
        {
            if (c.Destroyed || c.Owner == null || !c.Owner.activeInHierarchy)
            {
                return;
            }

            if (!c.Awoken)
            {
                c.Awoken = true;
                SendMessage(c, "Awake");
            }

            if (c is Behaviour b && b.enabled && !c.EnabledNow && !c.Destroyed && c.Owner.activeInHierarchy)
            {
                c.EnabledNow = true;
                SendMessage(c, "OnEnable");
                if (!c.Started && !PendingStart.Contains(c))
                {
                    PendingStart.Add(c);
                }
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.EnabledNow)
            {
                c.EnabledNow = false;
                SendMessage(c, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.Owner == null || !b.Owner.activeInHierarchy || _suspendActivation > 0)
            {
                return;
            }

            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            if (_suspendActivation > 0)
            {
                return;
            }

            var objects = new List<GameObject>();
            Collect(go, objects);
            foreach (var o in objects)
            {
                foreach (var c in o.Components.ToList())
                {
                    if (active)
                    {
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb)
                        {
                            StopCoroutine(mb, _ => true);
                        }
                    }
                }
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            // Children whose own active flag is off do not change state with their parent.
            if (!go.activeSelf)
            {
                return;
            }

            into.Add(go);
            foreach (var child in go.transform.Children.ToList())
            {
                Collect(child.gameObject, into);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject) == type)
            {
                return AllGameObjects().Where(go => includeInactive || go.activeInHierarchy);
            }

            return AllGameObjects()
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.Components)
                .Where(c => !c.Destroyed && type.IsInstanceOfType(c))
                .OrderBy(c => c.Sequence);
        }

        // ---- scenes (SceneManager calls these) ----

        internal static SceneData BuildScene(string name, Action builder, bool makeActive)
        {
            var scene = new SceneData {Name = name};
            Scenes.Add(scene);
            if (makeActive)
            {
                ActiveScene = scene;
            }

            _sceneBeingBuilt = scene;
            _suspendActivation++;
            try
            {
                builder();
            }
            finally
            {
                _suspendActivation--;
            }

            scene.IsLoaded = true;
            try
            {
                ActivateAll(scene.Roots.ToList());
            }
            finally
            {
                _sceneBeingBuilt = null;
            }

            return scene;
        }

        private static void ActivateAll(IEnumerable<GameObject> roots)
        {
            var components = new List<Component>();
            foreach (var root in roots)
            {
                foreach (var go in root.SelfAndDescendants(false))
                {
                    components.AddRange(go.Components);
                }
            }

            foreach (var c in InExecutionOrder(components))
            {
                Activate(c);
            }
        }

        internal static void UnloadScene(SceneData scene)
        {
            foreach (var root in scene.Roots.ToList())
            {
                DestroyNow(root);
            }

            scene.IsLoaded = false;
            Scenes.Remove(scene);
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3, Quaternion)? pose)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }

            var sourceGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            _suspendActivation++;
            GameObject clone;
            try
            {
                clone = CloneHierarchy(sourceGo, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component source && !(source is Transform))
                    {
                        Serializer.CopyFields(source, pair.Value, map);
                    }
                }

                clone.name = sourceGo.name + "(Clone)";
                if (parent != null)
                {
                    clone.transform.SetParent(parent, worldSpace);
                }

                if (pose.HasValue)
                {
                    clone.transform.position = pose.Value.Item1;
                    clone.transform.rotation = pose.Value.Item2;
                }
            }
            finally
            {
                _suspendActivation--;
            }

            if (clone.activeInHierarchy)
            {
                ActivateAll(new[] {clone});
            }

            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var transformType = source.transform.GetType();
            var copy = new GameObject(source.name, transformType);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocalFrom(source.transform);
            Serializer.CopyFields(source.transform, copy.transform, map);
            foreach (var component in source.Components.Where(c => !(c is Transform) && !c.Destroyed))
            {
                var c = CreateComponent(copy, component.GetType(), activate: false);
                if (component is Behaviour b)
                {
                    ((Behaviour)c).enabled = b.enabled;
                }

                map[component] = c;
            }

            foreach (var child in source.transform.Children.ToList())
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay) => PendingDestroy.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (obj.Destroyed)
            {
                return;
            }

            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children.ToList())
                {
                    DestroyNow(child.gameObject);
                }

                foreach (var c in go.Components.ToList())
                {
                    DestroyComponent(c);
                }

                go.transform.SetParentSilently(null);
                RemoveRoot(go);
                go.Destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.Owner.Components.Remove(c);
            }
            else
            {
                obj.Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.Destroyed)
            {
                return;
            }

            Deactivate(c);
            if (c is MonoBehaviour mb)
            {
                StopCoroutine(mb, _ => true);
                CancelInvoke(mb, null);
            }

            if (c.Awoken)
            {
                SendMessage(c, "OnDestroy");
            }

            c.Destroyed = true;
            Behaviours.Remove(c);
            PendingStart.Remove(c);
            _sorted = null;
        }

        // ---- the frame ----

        /// <summary>Runs one frame of 0.02 s of game time.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            RunPendingStarts();
            // One fixed step runs per frame, whereas Unity may run none or several, depending on
            // the time that has passed.
            Broadcast("FixedUpdate");
            FixedStep?.Invoke();
            RunPendingStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(endOfFrame: false);
            AfterUpdate?.Invoke();
            Broadcast("LateUpdate");
            RunCoroutines(endOfFrame: true);
            DestroyDue();
            SceneManagement.SceneManager.ProcessLoads();
            DestroyDue();
        }

        // Destroys what is due; also after the scene loads, so that what a loaded scene's Awake
        // destroys is gone before the next frame would start it, as in Unity.
        private static void DestroyDue()
        {
            foreach (var entry in PendingDestroy.Where(p => p.due <= Time.time + 1e-4f).ToList())
            {
                PendingDestroy.Remove(entry);
                DestroyNow(entry.obj);
            }
        }

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3f);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        /// <summary>Application quit: OnApplicationQuit reaches every component, then all are destroyed and PlayerPrefs saved.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }

            PlayerPrefs.Save();
        }

        /// <summary>Sends a message with its arguments to every live behaviour (e.g. OnApplicationPause(true)).</summary>
        public static void SendToAll(string message, params object[] args)
        {
            foreach (var c in SortedBehaviours())
            {
                if (!c.Destroyed && c.Awoken)
                {
                    SendMessage(c, message, args);
                }
            }
        }

        private static List<Component> SortedBehaviours()
        {
            // Never changed in place (a change of the behaviours makes a new list), so it is safe to go through while messages run.
            return _sorted ??= InExecutionOrder(Behaviours);
        }

        private static List<Component> InExecutionOrder(IEnumerable<Component> components) =>
            components.OrderBy(c => ExecutionOrder(c.GetType())).ThenBy(c => c.Sequence).ToList();

        private static void RunPendingStarts()
        {
            while (PendingStart.Count > 0)
            {
                var batch = InExecutionOrder(PendingStart);
                PendingStart.Clear();
                foreach (var c in batch)
                {
                    if (c.Destroyed || c.Started || !c.EnabledNow)
                    {
                        continue;
                    }

                    c.Started = true;
                    var result = SendMessage(c, "Start");
                    if (result is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var c in SortedBehaviours())
            {
                if (!c.Destroyed && c.Started && c.EnabledNow)
                {
                    SendMessage(c, message);
                }
            }
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (MessageCache.TryGetValue((type, name), out var cached))
            {
                return cached;
            }

            MethodInfo found = null;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition);
            }

            MessageCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message method by name if the object has one; exceptions are logged, as Unity does.</summary>
        public static object SendMessage(object target, string name, params object[] args)
        {
            var method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                return null;
            }

            var parameters = method.GetParameters();
            var callArgs = parameters.Length == 0 ? Array.Empty<object>() : args.Concat(Enumerable.Repeat<object>(null, parameters.Length)).Take(parameters.Length).ToArray();
            try
            {
                return method.Invoke(target, callArgs);
            }
            catch (TargetInvocationException e)
            {
                ErrorCount++;
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine {Owner = owner};
            coroutine.Stack.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in Coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                c.Done = true;
                Coroutines.Remove(c);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (!c.Done && (c.Waiting is WaitForEndOfFrame) == endOfFrame && Ready(c))
                {
                    Step(c);
                }
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.Waiting)
            {
                case WaitForSeconds _:
                    return Time.time >= c.WaitUntilTime - 1e-4f;
                case Coroutine inner:
                    return inner.Done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameCount > c.WaitFrame;
            }
        }

        private static void Step(Coroutine c)
        {
            while (c.Stack.Count > 0)
            {
                bool moved;
                var top = c.Stack.Peek();
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    ErrorCount++;
                    Debug.LogException(e);
                    c.Stack.Clear();
                    break;
                }

                if (c.Done)
                {
                    return;
                }

                if (!moved)
                {
                    c.Stack.Pop();
                    continue;
                }

                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }

                c.Waiting = current;
                c.WaitFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    c.WaitUntilTime = Time.time + wait.Seconds;
                }

                return;
            }

            c.Done = true;
            Coroutines.Remove(c);
        }

        // ---- Invoke ----

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay) =>
            Invokes.Add(new InvokeEntry {Owner = owner, Method = method, Due = Time.time + delay});

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            Invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));

        private static void RunInvokes()
        {
            foreach (var entry in Invokes.Where(i => i.Due <= Time.time + 1e-4f).ToList())
            {
                Invokes.Remove(entry);
                if (entry.Owner)
                {
                    SendMessage(entry.Owner, entry.Method);
                }
            }
        }
    }
}
