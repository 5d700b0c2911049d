// Stand-in for Unity (UnityEngine): the engine's loop and the host's side of it. The host (Play, the tests)
// registers the code that builds each scene, says which buttons and axes are held, and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static string activeScene, pendingScene;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(GameObject target, double at)> destroys = new List<(GameObject, double)>();
        static readonly List<Routine> routines = new List<Routine>();
        static bool loading;
        static double clock;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double at;
        }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        // a prefab: built by the scene's code, kept outside the scene until Instantiate copies it
        public static void Prefab(GameObject root)
        {
            objects.RemoveAll(Tree(root).Contains);
        }

        // one frame: physics, Start, Update, coroutines, due destroys, then a scene load that was asked for
        public static void Step()
        {
            // Every frame lasts a fixed 0.02 s times timeScale here, unlike Unity, where deltaTime
            // follows the real frame time.
            Time.deltaTime = frameTime * Time.timeScale;
            clock += Time.deltaTime;
            List<Component> components = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToList();
            foreach (Component component in components)
            {
                component.Tick(Time.deltaTime);
            }
            Physics.Triggers();
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Only Start and Update are called in this step, unlike Unity, which also calls
            // LateUpdate after every Update pass and FixedUpdate at fixed steps.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (clock >= routine.at)
                {
                    Advance(routine);
                }
            }
            foreach (var due in destroys.Where(d => d.at <= clock).ToList())
            {
                destroys.Remove(due);
                Remove(due.target);
            }
            Input.before = new HashSet<string>(Input.held);
            if (pendingScene == null)
            {
                return;
            }
            foreach (GameObject root in objects.Where(go => go.transform.parent == null && !go.kept).ToList())
            {
                Remove(root);
            }
            activeScene = pendingScene;
            pendingScene = null;
            loading = true;
            scenes[activeScene]();
            loading = false;
            foreach (GameObject go in objects.ToList())
            {
                Wake(go);
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            root.transform.children.SelectMany(child => Tree(child.gameObject)).Prepend(root);

        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        // the engine calls a script's messages by name, private ones too
        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null && info.GetParameters().Length == args.Length)
            {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, null, copies);
            // references to objects and components inside the original point at their copies
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object copy))
                        {
                            field.SetValue(component, copy);
                        }
                    }
                }
            }
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (GameObject go in Tree(clone))
            {
                Wake(go);
            }
            return clone;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject go = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copies[original] = go;
            copies[original.transform] = go.transform;
            go.transform.parent = parent;
            parent?.children.Add(go.transform);
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                Component copy = (Component)component.Copy();
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.awoken = behaviour.started = false;
                }
                go.components.Add(copy);
                copies[component] = copy;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, go.transform, copies);
            }
            return go;
        }

        internal static void Destroy(GameObject target, float t) => destroys.Add((target, clock + t));

        static void Remove(GameObject target)
        {
            target.transform.parent?.children.Remove(target.transform);
            foreach (GameObject go in Tree(target).ToList())
            {
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
        }

        static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
            }
            else
            {
                // Only WaitForSeconds delays a routine here; any other yielded value, a nested
                // IEnumerator included, counts as no wait at all, unlike Unity, which waits for a
                // nested routine to finish.
                routine.at = clock + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    // the host says which buttons and keys (by name) are held and what each axis reads this frame
    public static class Input
    {
        public static HashSet<string> held = new HashSet<string>();
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> before = new HashSet<string>();

        /// <summary>
        /// The mouse always reads the screen's centre here, unlike Unity, which reports where the
        /// pointer is.
        /// </summary>
        public static Vector3 mousePosition => new Vector3(Screen.width / 2, Screen.height / 2, 0);
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !before.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here, unlike Unity, where Screen.width and height follow the window.
        /// </summary>
        public const int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // only Unity's editor calls OnDrawGizmosSelected, and nothing is drawn
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
