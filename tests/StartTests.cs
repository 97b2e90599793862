using UnityEngine;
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

        App.Send("checkInitCompleted");
        Assert.Equal(2, App.Notices("AndroidCallUnity.setInitCompleted"));
        Assert.Empty(StandInPlayer.Exceptions);
    }
}
