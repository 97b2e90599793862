using System;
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
        Assert.Equal(2, App.Notices("AndroidCallUnity.setInitCompleted"));
        Assert.Empty(StandInPlayer.Exceptions);
    }

    // A start of its own: the config says IsDebug before MainUI starts.
    [Fact]
    public void IsDebugShowsTheDebugPanelAtStart()
    {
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
        Application.persistentDataPath = System.IO.Path.GetTempPath();
        StandInPlayer.Start();
        StandInPlayer.Frames(1);
        DataControl.getInstance.mJSON_CONFIG["IsDebug"] = "true";
        StandInPlayer.Frames(1);
        GameObject panel = GameObject.Find("RTDebugUI");
        AppDomain.CurrentDomain.SetData("result", "panel " + (panel != null && panel.activeInHierarchy)
            + ", text " + (panel != null && panel.GetComponentInChildren<Text>().text.Length > 0));
    }
}
