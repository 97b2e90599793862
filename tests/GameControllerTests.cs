/*
 * Checks that the game controller's release clears pending work and that quitting the player
 * releases the loaded site, vehicle and lanes. The quit test runs in an application domain of its
 * own, where fresh statics start and quit a separate player, and it passes strings in and out with
 * SetData and GetData.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class GameControllerTests
{
    [Fact]
    public void ReleaseResClearsTimersAndSession()
    {
        App.Start();
        GameController gc = GameController.getInstance;
        int fired = 0;
        TimerController.getInstance.addTimerTask(new TimerTask(gc, a => fired++, 0.1f, 1, null));
        gc.addHttpRequest(new HttpRequest());
        gc.mSession = "session";
        // The timer was due after 0.1 s, and 0.3 s later it has not fired, so releaseRes took it
        // off the timer controller.
        gc.releaseRes();
        StandInPlayer.Seconds(0.3f);
        Assert.Equal(0, fired);
        Assert.Null(gc.mSession);
    }

    // Quitting ends the program: it runs in an application domain of its own, with its own statics.
    [Fact]
    public void QuittingReleasesTheSiteVehicleAndLanes()
    {
        // The new domain shares this one's setup so it finds the same assemblies, and unloading it
        // in finally discards its player.
        AppDomain domain = AppDomain.CreateDomain("quit", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("sample", App.Sample);
            domain.DoCallBack(LoadSiteAndQuit);
            Assert.Equal("3 lanes, site True, vehicle True / 0 lanes, site False, vehicle False, exceptions 0", domain.GetData("result"));
        }
        finally { AppDomain.Unload(domain); }
    }

    static void LoadSiteAndQuit()
    {
        string data = App.Emptied(Path.Combine(Path.GetTempPath(), "robot-trainer-quit-test"));
        Application.persistentDataPath = data;
        MHConstant.mEND_POINT = Path.Combine(data, "no-server");
        string sample = (string)AppDomain.CurrentDomain.GetData("sample");
        File.Copy(Path.Combine(sample, "vehicle_2.prefab"), Path.Combine(data, "vehicle_2.unity3d"));
        File.Copy(Path.Combine(sample, "site_1.prefab"), Path.Combine(data, "site_1.unity3d"));
        StandInPlayer.Start();
        StandInPlayer.Seconds(1f);
        GameObject.Find("PlatformCallReceiver").SendMessage("setEnvironment", "site_1");
        StandInPlayer.Frames(3);
        // Counts the lanes in mBianHao and looks for the site clone and the vehicle, once before
        // Quit and once after.
        Func<string> state = () => RobotTrainerControl.getInstance.mBianHao.Count + " lanes, site " + (GameObject.Find("site_1(Clone)") != null)
            + ", vehicle " + (GameObject.Find("vehicle_2") != null);
        string before = state();
        StandInPlayer.Quit();
        AppDomain.CurrentDomain.SetData("result", before + " / " + state() + ", exceptions " + StandInPlayer.Exceptions.Count);
    }
}
