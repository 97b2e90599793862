using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Engine and project singletons are static: tests run one at a time and start the program once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program once, as the host does, and plays the app around it.</summary>
static class App
{
    public static readonly string Data = Path.Combine(Path.GetTempPath(), "robot-trainer-tests");

    public static void Start()
    {
        if (StandInPlayer.Started) return;
        Application.persistentDataPath = Emptied(Data);
        MHConstant.mEND_POINT = Path.Combine(Data, "no-server");
        StandInPlayer.Start();
        StandInPlayer.Seconds(1f);
    }

    /// <summary>The folder, made anew and empty.</summary>
    public static string Emptied(string dir)
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A command as the app sends it to PlatformCallReceiver.</summary>
    public static void Send(string method, string argument = null)
    {
        Start();
        GameObject.Find("PlatformCallReceiver").SendMessage(method, argument);
    }

    /// <summary>The repo's readable sample content (stubs/sample).</summary>
    public static string Sample
    {
        get
        {
            string dir = System.AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "sample"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs", "sample");
        }
    }

    /// <summary>Loads a sample site and its vehicle without a server: their bundles lie in the native folder.</summary>
    public static void LoadSite(string site = "site_1", string vehicle = "vehicle_2")
    {
        Start();
        File.Copy(Path.Combine(Sample, vehicle + ".prefab"), Path.Combine(Data, vehicle + ".unity3d"), true);
        File.Copy(Path.Combine(Sample, site + ".prefab"), Path.Combine(Data, site + ".unity3d"), true);
        Send("setEnvironment", site);
        StandInPlayer.Frames(3);
    }

    public static int Notices(string call)
    {
        lock (AndroidJavaClass.StandInCalls) return AndroidJavaClass.StandInCalls.Count(c => c == call);
    }
}
