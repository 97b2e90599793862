// Stand-in for the Unity player loop: starts the project ([RuntimeInitializeOnLoadMethod]), runs
// frames (Start, FixedUpdate, Update, coroutines, camera render messages, end-of-frame Destroy) and quits (OnApplicationQuit). The host and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the project's scripts by reflection and is driven by the host and tests: Start calls
    /// the load methods once, and each Frame advances Time, sends Start, FixedUpdate and Update to
    /// enabled behaviours on active objects, steps ready coroutines, sends the camera messages,
    /// then performs the queued destroys, while wake and sleep follow activation changes made
    /// through SetParent.
    /// </summary>
    public static class StandInPlayer
    {
        internal static readonly List<GameObject> sRoots = new List<GameObject>();
        static readonly List<Object> sPendingDestroy = new List<Object>();
        static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by the project's code inside messages and coroutines.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool Started { get; private set; }

        /// <summary>Calls every [RuntimeInitializeOnLoadMethod] of the loaded assemblies, as the player does at start.</summary>
        public static void Start()
        {
            if (Started) return;
            Started = true;
            try { Assembly.Load("Assembly-CSharp"); } catch (Exception) { }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (Type t in types)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false).Length > 0)
                            call(() => m.Invoke(null, null));
            }
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Seconds(float seconds) { Frames(Mathf.CeilToInt(seconds / Time.deltaTime - 1e-4f)); }

        /// <summary>One player frame.</summary>
        public static void Frame()
        {
            Time.advance();
            List<MonoBehaviour> live = liveBehaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.mStarted && alive(mb)) { mb.mStarted = true; sendMessage(mb, "Start"); }
            // FixedUpdate is sent exactly once per frame here, unlike Unity, which runs it as many
            // times as its fixed timestep fits into the elapsed time, so zero, one or several
            // times in a frame.
            foreach (MonoBehaviour mb in live) if (alive(mb)) sendMessage(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in live) if (alive(mb)) sendMessage(mb, "Update");
            foreach (MonoBehaviour mb in live)
                foreach (Coroutine co in mb.mCoroutines.ToArray())
                    if (!co.mDone && co.ready()) co.step();
            foreach (GameObject go in allObjects(false))
            {
                Camera cam = go.GetComponent<Camera>();
                if (cam == null || !cam.enabled) continue;
                foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if (alive(mb)) sendMessage(mb, message);
            }
            foreach (Object o in sPendingDestroy.ToArray()) Object.DestroyImmediate(o);
            sPendingDestroy.Clear();
        }

        /// <summary>Application quit: OnApplicationQuit on every live behaviour.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in liveBehaviours()) sendMessage(mb, "OnApplicationQuit");
        }

        static bool alive(MonoBehaviour mb) { return !mb.mDestroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        // awake behaviours on active objects, enabled or not (coroutines go on while disabled)
        static List<MonoBehaviour> liveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in allObjects(false))
                foreach (Component c in go.mComponents)
                    if (c is MonoBehaviour mb && mb.mAwoken) list.Add(mb);
            return list;
        }

        /// <summary>Every scene object in hierarchy order (active ones only unless asked).</summary>
        internal static List<GameObject> allObjects(bool includeInactive)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in sRoots.ToArray()) addTree(root, list, includeInactive);
            return list;
        }
        static void addTree(GameObject go, List<GameObject> list, bool includeInactive)
        {
            if (go.mDestroyed || (!includeInactive && !go.mActiveSelf)) return;
            list.Add(go);
            foreach (Transform c in go.transform.mChildren.ToArray()) addTree(c.gameObject, list, includeInactive);
        }

        internal static List<GameObject> activeSubtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            if (go.activeInHierarchy) addTree(go, list, false);
            return list;
        }

        /// <summary>
        /// Activation sends only Awake, to behaviours not yet woken, and sleep below only stops
        /// coroutines, whereas Unity also sends OnEnable and OnDisable to enabled behaviours on
        /// each activation change.
        /// </summary>
        internal static void wake(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
                foreach (Component c in go.mComponents.ToArray()) if (go.activeInHierarchy) wakeComponent(c);
        }
        internal static void wakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.mDestroyed) return;
            if (!mb.mAwoken) { mb.mAwoken = true; sendMessage(mb, "Awake"); }
        }
        internal static void sleep(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
                foreach (Component c in go.mComponents.ToArray())
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void queueDestroy(Object o) { if (!sPendingDestroy.Contains(o)) sPendingDestroy.Add(o); }

        /// <summary>Calls a message (any visibility) by name; returns whether the behaviour has it.</summary>
        internal static bool sendMessage(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m = find(mb.GetType(), name, value != null);
            if (m == null) return false;
            object[] args = null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1) args = new[] { value };
            call(() => m.Invoke(mb, args));
            return true;
        }

        internal static object invoke(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = find(mb.GetType(), name, args != null && args.Length == 1);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + mb.GetType().Name); return null; }
            object result = null;
            call(() => result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args));
            return result;
        }

        static MethodInfo find(Type type, string name, bool oneArg)
        {
            string key = type.FullName + ":" + name + ":" + oneArg;
            MethodInfo found;
            if (sMethods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == (oneArg ? 1 : 0)) { found = m; break; }
                    if (n == 0 && found == null) found = m;
                }
                if (found != null && found.GetParameters().Length == (oneArg ? 1 : 0)) break;
            }
            sMethods[key] = found;
            return found;
        }

        static void call(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { report(e.InnerException ?? e); }
        }

        internal static void report(Exception e)
        {
            lock (Exceptions) Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }
    }
}
