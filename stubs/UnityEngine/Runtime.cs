// Stand-in for Unity's runtime services: Time (fixed 1/60 s frames), Screen (1920x1080), Application,
// Debug, Input (touches set by the host or tests), LayerMask (names from ProjectSettings/TagManager.json),
// AndroidJavaClass (records each call to the app), and the small settings classes the scripts touch.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static double sTime;
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)sTime; } }
        public static double timeAsDouble { get { return sTime; } }
        public static int frameCount { get; private set; }
        internal static void advance() { frameCount++; sTime = frameCount / 60.0; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings { public static int vSyncCount = 1; }

    public static class Application
    {
        /// <summary>The folder the host or the tests choose.</summary>
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "robot-trainer");
        public static int targetFrameRate = -1;
    }

    public static class SystemInfo
    {
        /// <summary>This machine's memory in megabytes.</summary>
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadAllLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:"))
                            return (int)(long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (Exception) { }
                return 0;
            }
        }
    }

    public static class GL { public static bool invertCulling; }

    public static class Caching { public static bool ClearCache() { return true; } }

    public interface ILogger { bool logEnabled { get; set; } }
    sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        public static readonly ILogger unityLogger = new Logger();

        // the project turns its log off at start (GameController.Start): nothing is printed
        public static void LogError(object message) { }
        public static void LogErrorFormat(string format, params object[] args) { }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        static Touch[] sTouches = new Touch[0];
        public static int touchCount { get { return sTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])sTouches.Clone(); } }
        public static Touch GetTouch(int index) { return sTouches[index]; }

        /// <summary>Host/tests: the fingers now on the screen, in pixels (finger i keeps id i).</summary>
        public static void StandInSetTouches(params Vector2[] positions)
        {
            Touch[] next = new Touch[positions.Length];
            for (int i = 0; i < positions.Length; i++)
            {
                next[i] = new Touch
                {
                    fingerId = i,
                    position = positions[i],
                };
            }
            sTouches = next;
        }
        /// <summary>Host/tests: every finger lifted.</summary>
        public static void StandInRelease() { sTouches = new Touch[0]; }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            foreach (KeyValuePair<int, string> kv in StandInData.Layers) if (kv.Value == layerName) return kv.Key;
            return -1;
        }
        public static string LayerToName(int layer)
        {
            string name;
            return StandInData.Layers.TryGetValue(layer, out name) ? name : "";
        }
    }

    /// <summary>Where the project's Resources and ProjectSettings are found (next to the assemblies).</summary>
    public static class StandInData
    {
        static Dictionary<int, string> sLayers;
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                if (Directory.Exists(Path.Combine(dir, "Resources"))) return dir;
                return Path.GetDirectoryName(typeof(StandInData).Assembly.Location);
            }
        }
        internal static Dictionary<int, string> Layers
        {
            get
            {
                if (sLayers != null) return sLayers;
                sLayers = new Dictionary<int, string>();
                JObject layers = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Root, "ProjectSettings", "TagManager.json")))["layers"];
                foreach (JProperty p in layers.Properties()) sLayers[int.Parse(p.Name)] = (string)p.Value;
                return sLayers;
            }
        }
    }

    /// <summary>Stands in for the Java class of the Android app: each static call is a notice to the app.</summary>
    public class AndroidJavaClass
    {
        /// <summary>"Class.method" (plus arguments) of every call, in order.</summary>
        public static readonly List<string> StandInCalls = new List<string>();
        public static event Action<string> StandInCalled;
        readonly string mClassName;

        public AndroidJavaClass(string className) { mClassName = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            string shortName = mClassName.Substring(mClassName.LastIndexOf('.') + 1);
            string call = shortName + "." + methodName + (args.Length > 0 ? " " + string.Join(",", args) : "");
            lock (StandInCalls) StandInCalls.Add(call);
            StandInCalled?.Invoke(call);
        }
    }
}
