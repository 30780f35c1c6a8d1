// Stand-in for the Unity engine (not the engine itself): its player loop, headless.
// Headless is the host's side of the stand-in: it registers scene builders, runs frames of a fixed
// 1/30 s and delivers clicks. A frame runs: clicks, Start, Update, coroutines, audio, LateUpdate,
// OnGUI, end-of-frame coroutines, then destroys and a pending scene load. Messages are found by
// name, as Unity does, and an exception in one is printed and the frame goes on.
// Also here: SceneManager, Application, Time, Screen and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Headless
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<string> clicks = new List<string>();
        static int ids;
        static bool building, inFrame;
        static string pendingScene;

        internal static int frame;

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool quit;

        internal static int NextId() { return ++ids; }

        public static void RegisterScene(string sceneName, Action build) { builders[sceneName] = build; }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void ComponentAdded(Component c)
        {
            if (!building && c.gameObject.activeInHierarchy) Awake(c);
        }

        static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (c is MonoBehaviour) SendMessage(c, "Awake");
        }

        /// <summary>
        /// Only Awake and the stopping of coroutines follow an activation change; OnEnable and
        /// OnDisable are never sent, which Unity does send.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (wasActive == go.activeInHierarchy) return;
            var all = go.GetComponentsInChildren<Component>(true);
            if (go.activeInHierarchy)
            {
                if (!building) foreach (var c in all) if (c.gameObject.activeInHierarchy) Awake(c);
            }
            else
            {
                foreach (var co in coroutines) if (all.Contains(co.owner)) co.done = true;
            }
        }

        /// <summary>Calls a parameterless method by name, as Unity sends its messages.</summary>
        internal static void SendMessage(Component target, string message)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                // A Start written as an IEnumerator is only called here, which creates its
                // iterator without running its body, unlike Unity, which runs such a Start as a
                // coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                PrintException(e.InnerException);
            }
        }

        internal static void PrintException(Exception e)
        {
            var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (at == null ? "" : " (" + at + ")"));
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        /// <summary>Clicks the active object of that name in the next frame, where a ray could hit it.</summary>
        public static void Click(string objectName) { clicks.Add(objectName); }

        /// <summary>True where a click would reach the object: active, its collider enabled, its Selectable interactable.</summary>
        public static bool Clickable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            var collider = go.GetComponent<Collider2D>();
            if (collider != null && !collider.enabled) return false;
            var selectable = go.GetComponent<UI.Selectable>();
            if (selectable != null && !selectable.interactable) return false;
            return go.components.Any(c => (c is IPointerClickHandler || c is IPointerDownHandler) && (!(c is Behaviour b) || b.enabled));
        }

        static void DeliverClick(string objectName)
        {
            var go = GameObject.Find(objectName);
            if (!Clickable(go)) return;
            var data = new PointerEventData();
            foreach (var handler in go.components.OfType<IPointerDownHandler>().ToList()) Try(() => handler.OnPointerDown(data));
            foreach (var handler in go.components.OfType<IPointerClickHandler>().ToList()) Try(() => handler.OnPointerClick(data));
        }

        static void Try(Action action)
        {
            try { action(); } catch (Exception e) { PrintException(e); }
        }

        static List<MonoBehaviour> Running()
        {
            // Behaviours run in creation order (by id) every frame, a fixed order that Unity does
            // not promise without script execution order settings.
            return objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>())
                .Where(b => b.enabled && !b.destroyed).OrderBy(b => b.id).ToList();
        }

        /// <summary>Runs one frame of 1/30 s.</summary>
        public static void Frame()
        {
            inFrame = true;
            frame++;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            var pending = clicks.ToList();
            clicks.Clear();
            foreach (var name in pending) DeliverClick(name);

            foreach (var b in Running())
            {
                if (b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                SendMessage(b, "Start");
            }
            Each("Update");
            RunCoroutines(false);
            foreach (var source in objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<AudioSource>()).ToList())
            {
                source.Tick(Time.deltaTime);
            }
            Each("LateUpdate");
            // OnGUI gets one call per frame with a single event, the frame's scroll or else
            // Repaint, whereas Unity calls it several times a frame, once per event, Layout
            // included.
            Event.current = Input.scroll ?? new Event { type = EventType.Repaint };
            Each("OnGUI");
            Event.current = null;
            RunCoroutines(true);
            ProcessDestroys();
            inFrame = false;
            if (pendingScene != null)
            {
                var sceneName = pendingScene;
                pendingScene = null;
                Load(sceneName);
            }
        }

        static void Each(string message)
        {
            foreach (var b in Running())
            {
                if (b.started && b.isActiveAndEnabled) SendMessage(b, message);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner == null || c.atEndOfFrame != endOfFrame) continue;
                if (!endOfFrame && (c.lastFrame == frame || Time.time < c.resumeTime - 0.0001f)) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done || c.owner == null);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.destroyed = true;
                go.transform.SetParent(null, false);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform && !c.gameObject.destroyed) return;
                if (c is MonoBehaviour && c.awoken) SendMessage(c, "OnDestroy");
                c.destroyed = true;
                foreach (var co in coroutines) if (co.owner == c) co.done = true;
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void LoadScene(string sceneName)
        {
            if (inFrame) pendingScene = sceneName;
            else Load(sceneName);
        }

        static void Load(string sceneName)
        {
            if (!builders.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (var go in objects.Where(go => !go.kept && go.transform.parent == null).ToList()) DestroyNow(go);
            SceneManager.active = new Scene { name = sceneName };
            building = true;
            try { build(); }
            finally { building = false; }
            // Awake runs for the whole scene once it is built, in creation order.
            foreach (var c in objects.SelectMany(go => go.components).Where(c => !c.awoken).OrderBy(c => c.id).ToList())
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy) Awake(c);
            }
            SceneManager.RaiseLoaded(SceneManager.active);
        }

        /// <summary>Destroys every object, kept ones too, and clears input: a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(go => go.transform.parent == null).ToList()) DestroyNow(go);
            coroutines.Clear();
            destroyQueue.Clear();
            clicks.Clear();
            pendingScene = null;
            quit = false;
            Input.Clear();
        }

        /// <summary>Active objects, each root followed by its children, depth first.</summary>
        public static IEnumerable<(GameObject go, int depth)> Hierarchy()
        {
            return objects.Where(go => go.transform.parent == null && go.activeInHierarchy).SelectMany(go => Walk(go.transform, 0)).ToList();
        }

        static IEnumerable<(GameObject, int)> Walk(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy) yield break;
            yield return (t.gameObject, depth);
            foreach (var child in t.children.ToList())
                foreach (var item in Walk(child, depth + 1)) yield return item;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/30 s, so Time.time grows by the same step each frame; in Unity it is the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }

        public static float time { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is always 1920 x 1080 here, unlike Unity, which reports the actual window or
        /// display size.
        /// </summary>
        public static int width { get { return 1920; } }

        public static int height { get { return 1080; } }
    }

    public static class Application
    {
        /// <summary>
        /// Stored only: frames run when the host calls Frame, whereas Unity paces its player loop
        /// by this value.
        /// </summary>
        public static int targetFrameRate { get; set; }

        /// <summary>PERSISTENT_DATA_PATH, else ~/.local/share/hidden-objects.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "hidden-objects");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Headless.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        /// <summary>
        /// The context is ignored; Unity uses it to highlight that object when the message is
        /// selected in the editor console.
        /// </summary>
        public static void Log(object message, Object context) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the current frame, or now outside a frame.</summary>
        public static void LoadScene(string sceneName) { Headless.LoadScene(sceneName); }

        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
    }
}
