// Stand-in for the Unity engine: EngineHost (the Unity player's part: scenes, frame loop, messages, coroutines, deferred destruction), Behaviour, MonoBehaviour, yield instructions, Time, Debug, Application and SceneManagement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float frameTime = 1f / 30f;

        internal static double now;
        internal static long frameCount;
        internal static bool loading;
        internal static bool mouseUp;
        internal static string activeScene = "";
        internal static string pendingScene;
        internal static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<Component> allComponents = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool clickPending;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene without Awakes,
        // then Awakes every component of every active object in creation order.
        public static void LoadScene(string name)
        {
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            ProcessDestroys();
            foreach (GameObject go in allObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parentTransform is null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            ProcessDestroys();
            Vectrosity.VectorLine.drawnLines.Clear();
            activeScene = name;
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (Component c in allComponents.ToArray())
            {
                if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
        }

        // Runs one frame; true when it ended by loading a scene.
        public static bool Frame()
        {
            frameCount++;
            now += frameTime;
            mouseUp = clickPending;
            clickPending = false;

            RunStarts();

            // Only Update is sent in this loop; Unity's frame also sends FixedUpdate and
            // LateUpdate, which never run in this stub.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    SendMessage(b, "Update");
                }
            }

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.yieldFrame < frameCount && !(co.waitFor is Coroutine) && Ready(co))
                {
                    Step(co);
                }
            }
            coroutines.RemoveAll(co => co.done);

            mouseUp = false;
            ProcessDestroys();
            if (pendingScene == null)
            {
                return false;
            }
            LoadScene(pendingScene);
            return true;
        }

        // Starts every active behaviour that has not started yet, as Unity does before it handles input.
        public static void RunStarts()
        {
            bool again = true;
            while (again)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (!b.started && b.awoken && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        b.started = true;
                        again = true;
                        SendMessage(b, "Start");
                    }
                }
            }
        }

        public static void RunFor(float seconds)
        {
            if (frameTime <= 0f)
            {
                throw new InvalidOperationException("EngineHost.frameTime must be positive.");
            }
            double end = now + seconds;
            while (now < end - 1e-6)
            {
                Frame();
            }
        }

        public static void Click(Vector3 worldPoint)
        {
            // The world point becomes the mouse position as it is, whereas Unity's
            // Input.mousePosition is measured in screen pixels.
            Input.mousePosition = worldPoint;
            clickPending = true;
        }

        public static IEnumerable<GameObject> RootObjects => allObjects.FindAll(go => !go.destroyed && go.transform.parentTransform is null);

        public static void Shutdown()
        {
            foreach (GameObject go in allObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            foreach (Coroutine co in coroutines)
            {
                co.done = true;
            }
            allObjects.Clear();
            allComponents.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            pendingScene = null;
            clickPending = false;
            mouseUp = false;
            loading = false;
            now = 0;
            activeScene = "";
            Input.mousePosition = Vector3.zero;
            Vectrosity.VectorLine.drawnLines.Clear();
        }

        internal static void Awaken(Component c)
        {
            c.awoken = true;
            c.OnAwake();
        }

        // Awakes, in creation order, the components under go that are active and not yet awake.
        internal static void AwakeTree(GameObject go)
        {
            var list = new List<Component>(go.GetComponentsInChildren<Component>());
            list.Sort((a, b) => a.order.CompareTo(b.order));
            foreach (Component c in list)
            {
                if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    Awaken(c);
                }
            }
        }

        /// <summary>
        /// No OnEnable or OnDisable is sent on a change of active state here, unlike Unity;
        /// becoming active only awakes components not yet awake, and becoming inactive stops the
        /// coroutines of every behaviour below.
        /// </summary>
        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive && !loading)
            {
                AwakeTree(go);
            }
            else if (!isActive && wasActive)
            {
                foreach (MonoBehaviour b in go.GetComponentsInChildren<MonoBehaviour>(true))
                {
                    StopCoroutines(b);
                }
            }
        }

        internal static void SendMessage(MonoBehaviour target, string message)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, flags, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.done = true;
                    if (co.waiter != null && !co.waiter.done)
                    {
                        Step(co.waiter);
                    }
                    return;
                }
                object yielded = co.routine.Current;
                if (yielded is IEnumerator nested)
                {
                    yielded = StartCoroutine(co.owner, nested);
                }
                if (yielded is Coroutine child)
                {
                    if (child.done)
                    {
                        continue;
                    }
                    child.waiter = co;
                }
                co.waitFor = yielded;
                co.waitStart = now;
                co.yieldFrame = frameCount;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            try
            {
                switch (co.waitFor)
                {
                    case WaitForSeconds wait:
                        return Elapsed(co.waitStart, wait.seconds);
                    case WaitUntil until:
                        return until.predicate();
                    case WaitWhile whileTrue:
                        return !whileTrue.predicate();
                    default:
                        return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                co.done = true;
                return false;
            }
        }

        // Whether span seconds of game time have passed since the given time (allowing for float rounding).
        internal static bool Elapsed(double since, double span) => now - since >= span - 1e-5;

        internal static void QueueDestroy(Object target)
        {
            pendingDestroy.Add(target);
        }

        private static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object target in batch)
                {
                    DestroyNow(target);
                }
            }
            allObjects.RemoveAll(go => go.destroyed);
            allComponents.RemoveAll(c => c.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(co => co.done);
        }

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            if (target is GameObject go)
            {
                go.transform.parentTransform?.children.Remove(go.transform);
                DestroyTree(go);
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
                Retire(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children)
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components)
            {
                Retire(c);
            }
            go.destroyed = true;
        }

        /// <summary>
        /// Components retired here get no OnDisable or OnDestroy message, unlike Unity, which sends
        /// OnDestroy to components that had been active; only a behaviour's coroutines are stopped.
        /// </summary>
        private static void Retire(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            // Turning a behaviour on only calls the empty OnEnabledSet hook, and turning it off
            // does nothing further, whereas Unity sends OnEnable and OnDisable.
            set
            {
                if (enabledField == value)
                {
                    return;
                }
                enabledField = value;
                if (value)
                {
                    OnEnabledSet();
                }
            }
        }

        internal virtual void OnEnabledSet()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        internal override void OnAwake()
        {
            EngineHost.SendMessage(this, "Awake");
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitFor;
        internal double waitStart;
        internal long yieldFrame;
        internal bool done;
        internal Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class WaitWhile
    {
        internal readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        /// <summary>
        /// This is always the fixed frameTime, unlike Unity's deltaTime, which measures the last
        /// frame's real duration and follows timeScale.
        /// </summary>
        public static float deltaTime => EngineHost.frameTime;

        public static float time => (float)EngineHost.now;
    }

    public static class Debug
    {
        /// <summary>
        /// All three methods write to the standard error stream rather than to Unity's Console and
        /// log file, with a prefix that marks warnings and errors.
        /// </summary>
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        private static string dataPath;

        // A per-user folder, created on first use; tests may point it elsewhere.
        public static string persistentDataPath
        {
            // Unity's property is read-only, and Unity picks the folder per platform. Here the
            // path is settable and, by default, built from the local application data folder (or
            // the temp folder) and the running program's friendly name, and CreateDirectory runs
            // on every read, including for a path that was set.
            get
            {
                if (dataPath == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root))
                    {
                        root = Path.GetTempPath();
                    }
                    dataPath = Path.Combine(root, "UnityStandIn", AppDomain.CurrentDomain.FriendlyName);
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
    }

    /// <summary>
    /// This carries nothing, unlike Unity's AsyncOperation, which exposes isDone, progress and a
    /// completed event.
    /// </summary>
    public sealed class AsyncOperation
    {
        internal AsyncOperation()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only the name is carried; Unity's Scene also has members such as buildIndex, path and
    /// isLoaded.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // The load happens at the end of the current frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // A later call in the same frame replaces the earlier name, and the whole load then
            // runs in one step inside Frame instead of over later frames as in Unity.
            EngineHost.pendingScene = sceneName;
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
    }
}
