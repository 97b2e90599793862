// The example host: starts the stand-in player, prints each notice the app would receive, and sends
// typed commands to PlatformCallReceiver as the Android app does (see README for the commands).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Checkout root. It supplies the default data and storage folders when no option is given.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        string repo = findRepo();
        int publishAt = Array.IndexOf(args, "--publish");
        // Publish mode needs two values after the flag: the source folder, then the storage root.
        // It skips all player setup.
        if (publishAt >= 0) return publish(args[publishAt + 1], args[publishAt + 2]);
        // The data folder is set before MHConstant is first touched, because its static
        // constructor reads persistentDataPath on that first access. The --oss value then replaces
        // that default.
        Application.persistentDataPath = Path.GetFullPath(option(args, "--data") ?? Path.Combine(repo, "work", "data"));
        Directory.CreateDirectory(Application.persistentDataPath);
        MHConstant.mEND_POINT = Path.GetFullPath(option(args, "--oss") ?? Path.Combine(repo, "stubs", "oss"));
        // Calls toward the Android side are printed to the console, one per line.
        AndroidJavaClass.StandInCalled += call => Console.WriteLine(call);

        StandInPlayer.Start();
        // Advances the player by one second before the first command is read.
        StandInPlayer.Seconds(1f);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Splits at the first space: "touch 10,20 30,40" gives command "touch" and argument
            // "10,20 30,40". A lone word gets an empty argument.
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string argument = space < 0 ? "" : line.Substring(space + 1).Trim(); // UnitySendMessage always sends a string
            switch (command)
            {
                case "quit": StandInPlayer.Quit(); return 0;
                // Seconds are parsed with the invariant culture, so "0.5" means half a second in
                // any locale.
                case "wait": StandInPlayer.Seconds(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                case "show": Console.Write(SceneText.Render()); break;
                case "touch": Input.StandInSetTouches(argument.Split(' ').Select(point).ToArray()); break;
                case "release": Input.StandInRelease(); break;
                // Any other word is a method name on PlatformCallReceiver, called with the
                // argument string. Until start creates that object, the line is only reported.
                default:
                    GameObject receiver = GameObject.Find("PlatformCallReceiver");
                    if (receiver == null) Console.Error.WriteLine("no PlatformCallReceiver yet");
                    else receiver.SendMessage(command, argument);
                    break;
            }
        }
        StandInPlayer.Quit();
        return 0;
    }

    // --publish <sourceDir> <storageRoot>: packs the readable sources (version.txt, the record file of
    // that version, one <name>.prefab per record) with DLABTool and uploads them as the server keeps them
    static int publish(string source, string root)
    {
        Directory.CreateDirectory(root);
        MHConstant.mEND_POINT = Path.GetFullPath(root);
        DLResourceTransmiter server = new DLResourceTransmiter(DLResourceTransmiter.TransmitType.OSS);
        // One temporary file holds each packed result in turn and is overwritten by the next put.
        string packed = Path.GetTempFileName();
        Action<string, string> put = (file, key) =>
        {
            DLABTool.CompressFileLZMA(Path.Combine(source, file), packed);
            server.uploadFile(key, packed, () => Console.WriteLine(key));
        };
        Func<string, Hashtable> read = file => MHTool.jsonDecode(File.ReadAllText(Path.Combine(source, file))) as Hashtable;
        // The record file name comes from the version: {"Version": 3} gives
        // json_record_hash_3.txt, which is uploaded as json_record_hash_3.zip.
        string records = "json_record_hash_" + read("version.txt")["Version"] + ".txt";
        put("version.txt", "version.zip");
        put(records, records.Replace(".txt", ".zip"));
        foreach (Hashtable item in new DataInfo.ABRecordFile(read(records)).Records)
        {
            DataInfo.ABRecord record = new DataInfo.ABRecord(item);
            // Example: ABName car.unity3d with ABVersion 2 packs car.prefab and stores it as
            // abs/car_2.zip.
            put(record.ABName.Replace(".unity3d", ".prefab"), "abs/" + record.ABName.Replace(".unity3d", "_" + record.ABVersion + ".zip"));
        }
        File.Delete(packed);
        return 0;
    }

    static Vector2 point(string xy)
    {
        string[] p = xy.Split(',');
        // Takes "x,y": "12.5,40" gives (12.5, 40). Parts after the second are ignored.
        return new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
    }

    static string option(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // Null when the name is absent or is the last argument, so the caller's default applies.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }

    // the checkout this host was built in (it holds stubs/)
    static string findRepo()
    {
        // Walks up from the build output folder to the first folder holding both stubs and src,
        // else uses the working folder.
        for (string dir = AppDomain.CurrentDomain.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            if (Directory.Exists(Path.Combine(dir, "stubs")) && Directory.Exists(Path.Combine(dir, "src"))) return dir;
        return Directory.GetCurrentDirectory();
    }
}
