// A plain stand-in for the engine's player loop: what a host needs to load scenes and run frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        // The fixed frame step; Time.deltaTime is this times Time.timeScale.
        public static float step = 1f / 60f;
        // Every message printed through logs, texts and sounds, in order.
        public static readonly List<string> Output = new List<string>();
        // Set by Application.Quit; the host's loop ends on it.
        public static bool Quit { get; internal set; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        internal static int? pendingScene;
        internal static int activeScene;
        private static bool building;
        private static string lastPrinted;
        private static int repeats;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void AddScene(int index, string name, Action build)
        {
            scenes[index] = (name, build);
        }

        // Takes an object and all below it out of the scene: it never wakes or updates, and
        // Object.Instantiate copies it into the scene.
        public static GameObject Prefab(GameObject prefab)
        {
            foreach (var g in prefab.Tree())
            {
                g.live = false;
                objects.Remove(g);
            }
            return prefab;
        }

        public static void Frame(params KeyCode[] held)
        {
            Frame(null, held);
        }

        // Runs one frame with these keys held: Start, physics and contacts, a UI button press (the
        // event system's part, if any), Update, animators, then destroys and a pending scene load.
        public static void Frame(Action press, params KeyCode[] held)
        {
            Input.Hold(held);
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var script in Scripts().Where(s => s.enabled && !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            Physics2D.Simulate(Time.deltaTime);
            press?.Invoke();
            foreach (var script in Scripts().Where(s => s.gameObject.live && s.isActiveAndEnabled))
            {
                Call(script, "Update");
            }
            foreach (var animator in Scripts().OfType<Animator>().Where(a => a.isActiveAndEnabled))
            {
                animator.Advance(Time.deltaTime);
            }
            foreach (var obj in toDestroy.ToList())
            {
                Remove(obj);
            }
            toDestroy.Clear();
            if (pendingScene is int index)
            {
                pendingScene = null;
                Load(index);
            }
        }

        // Prints a run of one message once, with its count, when the run ends or on Flush.
        internal static void Print(string message)
        {
            Output.Add(message);
            if (message == lastPrinted)
            {
                repeats++;
                return;
            }
            Flush();
            lastPrinted = message;
            repeats = 1;
        }

        public static void Flush()
        {
            if (lastPrinted != null)
            {
                Console.WriteLine(repeats > 1 ? lastPrinted + " (x" + repeats + ")" : lastPrinted);
            }
            lastPrinted = null;
        }

        internal static IEnumerable<GameObject> Active()
        {
            return objects.Where(g => g.activeInHierarchy).ToList();
        }

        private static List<Behaviour> Scripts()
        {
            return Active().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        internal static void Enter(List<GameObject> entering)
        {
            foreach (var g in entering)
            {
                g.live = true;
            }
            objects.AddRange(entering);
            Wake(entering);
        }

        // Awake once and OnEnable for the scripts on these objects that are live and active (or for
        // one of them only); the objects of a scene being built wait until it is built.
        internal static void Wake(List<GameObject> waking, Component only = null)
        {
            if (building)
            {
                return;
            }
            foreach (var g in waking.Where(g => g.live && g.activeInHierarchy))
            {
                foreach (var script in g.components.OfType<Behaviour>().Where(s => only == null || ReferenceEquals(s, only)).ToList())
                {
                    if (!script.awake)
                    {
                        script.awake = true;
                        Call(script, "Awake");
                    }
                    if (script.enabled)
                    {
                        Call(script, "OnEnable");
                    }
                }
            }
        }

        // Calls a script's method by name, private ones included, as the engine's messages do.
        internal static void Call(Component target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                var types = args.Select(a => a.GetType()).ToArray();
                methods[key] = info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
            }
            try
            {
                info?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static void Remove(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var gameObject = (GameObject)obj;
            foreach (var g in gameObject.Tree().ToList())
            {
                g.live = false;
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
                objects.Remove(g);
            }
            gameObject.transform.parent = null;
        }

        // Destroys every object of the old scene, then builds the new one and wakes it.
        private static void Load(int index)
        {
            objects.ToList().ForEach(Remove);
            toDestroy.Clear();
            activeScene = index;
            building = true;
            scenes[index].build();
            building = false;
            Wake(objects.ToList());
        }
    }
}
