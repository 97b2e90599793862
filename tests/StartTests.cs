/*
 * Checks start-up. A started player marks GameController as initialised and tells the host once,
 * then once more on each checkInitCompleted. It makes the main car and leaves the debug panel off.
 * A second RobotTrainerControl does not replace the first instance. The IsDebug case runs in its
 * own AppDomain, so its fresh start shares no statics with the player other tests started, and its
 * result comes back as one string.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartingThePlayerInitsTheViewAndTellsTheApp()
    {
        App.Start();
        Assert.True(GameController.getInstance.mIsInitCompleted);
        Assert.Equal(1, App.Notices("AndroidCallUnity.setInitCompleted"));
        Assert.NotNull(VehicleContol.getInstance.mMainCar);
        Assert.Null(GameObject.Find("RTDebugUI"));

        App.Send("checkInitCompleted");
        // The notice count goes from 1 to 2, so checkInitCompleted repeats the notice and does not
        // start the player again.
        Assert.Equal(2, App.Notices("AndroidCallUnity.setInitCompleted"));
        Assert.Empty(StandInPlayer.Exceptions);
    }

    [Fact]
    public void ASecondRootGoesAndTheFirstStaysTheRoot()
    {
        App.Start();
        RobotTrainerControl root = RobotTrainerControl.getInstance;
        GameObject second = new GameObject("second");
        second.AddComponent<RobotTrainerControl>();
        // The new component must not take over getInstance; the test then destroys its object so
        // no extra root is left for other tests.
        Assert.Same(root, RobotTrainerControl.getInstance);
        UnityEngine.Object.DestroyImmediate(second);
    }

    // A start of its own: the config says IsDebug before MainUI starts.
    [Fact]
    public void IsDebugShowsTheDebugPanelAtStart()
    {
        // Reusing the current setup information lets the new domain load the same assemblies as
        // the test.
        AppDomain domain = AppDomain.CreateDomain("debug", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.DoCallBack(StartWithIsDebug);
            Assert.Equal("panel True, text True", domain.GetData("result"));
        }
        finally { AppDomain.Unload(domain); }
    }

    static void StartWithIsDebug()
    {
        // an empty data folder of its own: nothing another program left in the temp folder is read
        Application.persistentDataPath = App.Emptied(Path.Combine(Path.GetTempPath(), "robot-trainer-debug-test"));
        StandInPlayer.Start();
        StandInPlayer.Frames(1);
        DataControl.getInstance.mJSON_CONFIG["IsDebug"] = "true";
        StandInPlayer.Frames(1);
        GameObject panel = GameObject.Find("RTDebugUI");
        // Only a string crosses back from the domain; 277 compares it whole, so both the panel and
        // a non-empty text must hold.
        AppDomain.CurrentDomain.SetData("result", "panel " + (panel != null && panel.activeInHierarchy)
            + ", text " + (panel != null && panel.GetComponentInChildren<Text>().text.Length > 0));
    }
}
