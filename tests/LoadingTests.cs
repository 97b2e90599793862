/*
 * Tests setEnvironment loading in two ways. Run starts a separate host process on a copied sample
 * server and a data folder, feeds it typed commands ending in quit, and returns what it prints.
 * Splitting that output at each Completed notice sorts it by load, and the data folder carries
 * caches from one start to the next. The other tests load in the shared program without a server,
 * from bundles copied into its data folder, and count the notices sent to the platform.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>setEnvironment: the site's vehicle and the site from the asset server, or from the native folder.</summary>
public class LoadingTests
{
    /// <summary>
    /// These are the notices the program sends to the platform when a load completes or fails.
    /// </summary>
    const string Completed = "AndroidCallUnity.loadEnvironmentCompleted", Fail = "AndroidCallUnity.loadEnvironmentFail";
    const string Server = "oss/duolunstorage/driveLine/robotVehicle/Android";

    /// <summary>A fresh folder holding a copy of the sample server (stubs/oss).</summary>
    public static string CopyOfServer(string name)
    {
        string dir = App.Emptied(Path.Combine(Path.GetTempPath(), "rt-" + name)), server = Path.Combine(App.Sample, "..", "oss");
        foreach (string file in Directory.GetFiles(server, "*", SearchOption.AllDirectories))
        {
            // Strips the server folder and its separator to rebuild the same relative path under
            // the copy.
            string copy = Path.Combine(dir, "oss", file.Substring(server.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        return dir;
    }

    // a new start of the program (host.exe) on these folders, the typed lines in; what it prints out
    static string Run(string dir, string lines)
    {
        // Every call is a fresh process, so nothing in memory survives between runs; only the
        // files under dir do.
        string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.exe");
        ProcessStartInfo start = new ProcessStartInfo("mono", $"\"{host}\" --data \"{dir}/data\" --oss \"{dir}/oss\"")
        { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
        using (Process p = Process.Start(start))
        {
            p.StandardInput.Write(lines + "quit\n");
            p.StandardInput.Close();
            // Reading all output before WaitForExit keeps the host from stalling on a full output
            // pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void FirstStartDownloadsAndLoadsTheSiteSecondStartLoadsFromTheCache()
    {
        string dir = CopyOfServer("start"), server = Path.Combine(dir, Server);
        string[] runs = Run(dir, "setEnvironment SITE_1\nwait 0.2\nshow\nsetEnvironment site_1\nwait 0.2\nsetEnvironment site_2\nwait 0.2\nshow\n")
            .Split(new[] { "\n" + Completed }, StringSplitOptions.None);
        // Three requests give two Completed notices, since the repeated site_1 adds none. runs[1]
        // holds the tree shown after SITE_1, loaded despite its case; runs[2] holds the tree after
        // site_2, with site_1 and vehicle_2 gone.
        Assert.Equal(3, runs.Length);
        Assert.Matches(@"\n  Vehicle \{VehicleContol\}(\n {4,}.*)*\n    vehicle_2 \{MainVehicle", runs[1]);
        Assert.Matches(@"\n  Environment \{EnvironmentControl\}\n    site_1 \{", runs[1]);
        Assert.Matches(@"\n      3-4 \[Ground\].*\{LineSet\}", runs[1]);
        Assert.DoesNotContain("Loading...", runs[1]);
        Assert.Matches(@"\n    vehicle_3 \{MainVehicle(.|\n)*\n  Environment \{EnvironmentControl\}\n    site_2 \{", runs[2]);
        Assert.DoesNotContain("site_1", runs[2]);
        Assert.DoesNotContain("vehicle_2", runs[2]);
        // The first start leaves the server version and its records in the data folder.
        Assert.Contains("1", File.ReadAllText(Path.Combine(dir, "data/version.txt")));
        Assert.True(File.Exists(Path.Combine(dir, "data/json_record_hash_1.txt")));

        // the server now holds its version only: the records and bundles must come from the native folder
        Directory.Delete(Path.Combine(server, "abs"), true);
        File.Delete(Path.Combine(server, "json_record_hash_1.zip"));
        // A single Completed shows that site_2 and vehicle_3 loaded from the data folder alone.
        runs = Run(dir, "setEnvironment site_2\nwait 0.2\nshow\n").Split(new[] { "\n" + Completed }, StringSplitOptions.None);
        Assert.Equal(2, runs.Length);
        Assert.Matches(@"\n    vehicle_3 \{MainVehicle(.|\n)*\n    site_2 \{", runs[1]);
    }

    [Fact]
    public void RecordsThatFailedToComeAreFetchedOnTheNextStart()
    {
        string dir = CopyOfServer("records"), records = Path.Combine(dir, Server, "json_record_hash_1.zip");
        File.Move(records, records + ".away");
        // An empty run starts and quits while the records are away. Once restored, they are
        // fetched on the next start and the load completes.
        Run(dir, "");
        File.Move(records + ".away", records);
        Assert.Contains(Completed, Run(dir, "setEnvironment site_1\nwait 0.2\n"));
    }

    [Fact]
    public void AVersionBumpReplacesTheCachedFileOfTheBumpedBundle()
    {
        string dir = CopyOfServer("bump"), server = Path.Combine(dir, Server), data = Path.Combine(dir, "data");
        Run(dir, "setEnvironment site_2\nwait 0.2\n");
        Assert.True(File.Exists(Path.Combine(data, "site_2_1.unity3d")));

        // version 2 on the server: site_2's record is at ABVersion 2
        string version = Path.Combine(dir, "version.txt"), records = Path.Combine(dir, "json_record_hash_2.txt");
        File.WriteAllText(version, "{\"Version\": 2}");
        File.WriteAllText(records, File.ReadAllText(Path.Combine(App.Sample, "json_record_hash_1.txt"))
            .Replace("\"Version\": 1", "\"Version\": 2").Replace("site_2.unity3d\", \"ABVersion\": 1", "site_2.unity3d\", \"ABVersion\": 2"));
        DLABTool.CompressFileLZMA(version, Path.Combine(server, "version.zip"));
        DLABTool.CompressFileLZMA(records, Path.Combine(server, "json_record_hash_2.zip"));
        DLABTool.CompressFileLZMA(Path.Combine(App.Sample, "site_2.prefab"), Path.Combine(server, "abs/site_2_2.zip"));
        Assert.Contains(Completed, Run(dir, "setEnvironment site_2\nwait 0.2\n"));
        Assert.False(File.Exists(Path.Combine(data, "site_2_1.unity3d")));
        // The cached site_2_1 is replaced by site_2_2, not kept beside it.
        Assert.True(File.Exists(Path.Combine(data, "site_2_2.unity3d")));
    }

    [Fact]
    public void WithoutServerTheLocalConfigAndNativeBundlesLoadAndAMissingBundleFails()
    {
        App.LoadSite("site_2", "vehicle_3");
        File.Delete(Path.Combine(App.Data, "vehicle_2.unity3d"));
        // With site_1's vehicle_2 bundle removed, its load sends one Fail and the Mask under
        // MaskUI stays active.
        int fails = App.Notices(Fail), completed = App.Notices(Completed);
        App.Send("setEnvironment", "site_1");
        Assert.Equal(fails + 1, App.Notices(Fail));
        Assert.True(GameObject.Find("MaskUI").transform.Find("Mask").gameObject.activeSelf);

        // LoadSite copies the bundle back. The load completes with one vehicle under Vehicle, one
        // site under Environment, lane 3-4 registered from the site, and the mask hidden.
        App.LoadSite();
        Assert.Equal(completed + 1, App.Notices(Completed));
        MainVehicle car = VehicleContol.getInstance.mMainCar;
        Assert.Equal("vehicle_2", car.name);
        Assert.Equal("Vehicle", car.transform.parent.name);
        Assert.Equal(1, car.transform.parent.childCount);
        Transform site = EnvironmentControl.getInstance.transform.GetChild(0);
        Assert.Equal(1, EnvironmentControl.getInstance.transform.childCount);
        Assert.Equal("site_1(Clone)", site.name);
        Assert.Same(site.Find("3-4").GetComponent<LineSet>(), RobotTrainerControl.getInstance.mBianHao["3-4"]);
        Assert.False(GameObject.Find("MaskUI").transform.Find("Mask").gameObject.activeSelf);
    }

    [Fact]
    public void UnknownOrEmptySiteFailsAndKeepsTheSite()
    {
        App.LoadSite();
        int fails = App.Notices(Fail);
        App.Send("setEnvironment", "");
        App.Send("setEnvironment", "site_9");
        // An empty name and an unknown name each send one Fail and leave site_1's lane 3-4 in
        // place.
        Assert.Equal(fails + 2, App.Notices(Fail));
        Assert.NotNull(GameObject.Find("3-4"));
    }

    [Fact]
    public void CarUnderTheRoofHidesItAndShowsItOnceOut()
    {
        App.LoadSite();
        MeshRenderer roof = GameObject.Find("SHYHJX_dingpeng").GetComponent<MeshRenderer>();
        // At z 30 the car is under the roof, which is hidden within 0.5 s and shown again once the
        // car is back at the origin.
        App.Send("setCarPos", "0,0,30");
        StandInPlayer.Seconds(0.5f);
        Assert.False(roof.enabled);
        App.Send("setCarPos", "0,0,0");
        StandInPlayer.Seconds(0.5f);
        Assert.True(roof.enabled);
    }

    [Fact]
    public void ResourceCacheKeepsWhatItLoadedUntilRemovedOrFreed()
    {
        App.Start();
        string bundle = Path.Combine(App.Data, "cached_site.unity3d"), text = Path.Combine(App.Data, "extern.txt");
        File.Copy(Path.Combine(App.Sample, "site_2.prefab"), bundle, true);
        UnityEngine.Object site = MHResourceCache.getInstance.load("cached_site", true);
        File.Delete(bundle);
        // The bundle's file is gone, yet the cached object is still returned, and the same
        // instance comes back a second time.
        Assert.Equal("site_2", site.name);
        Assert.Same(site, MHResourceCache.getInstance.load("cached_site", true));
        Assert.Contains("\"site_1\"", MHResourceCache.getInstance.readToString("Json/json_robot"));

        Func<string> read = () => MHResourceCache.getInstance.readToString(text, false, MHResourceCache.RESOURCE_TYPE.EXTERN);
        File.WriteAllText(text, "one");
        Assert.Equal("one", read());
        File.WriteAllText(text, "two");
        // An extern text is read once and kept, so the file's new contents show only after its key
        // is removed.
        Assert.Equal("one", read());
        MHResourceCache.getInstance.removeWithKeyResourceCache(text);
        Assert.Equal("two", read());

        MHResourceCache.free();
        // free drops everything, so the deleted bundle now loads as null.
        Assert.Null(MHResourceCache.getInstance.load("cached_site", true));
    }
}
