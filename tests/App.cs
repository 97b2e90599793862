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
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        Directory.CreateDirectory(Data);
        Application.persistentDataPath = Data;
        MHConstant.mEND_POINT = Path.Combine(Data, "no-server");
        StandInPlayer.Start();
        StandInPlayer.Seconds(1f);
    }

    /// <summary>A command as the app sends it to PlatformCallReceiver.</summary>
    public static void Send(string method, string argument = null)
    {
        Start();
        GameObject.Find("PlatformCallReceiver").SendMessage(method, argument);
    }

    public static int Notices(string call)
    {
        lock (AndroidJavaClass.StandInCalls) return AndroidJavaClass.StandInCalls.Count(c => c == call);
    }
}
