/*
 * Drives the camera commands through the program's command receiver and checks the overview
 * camera, the vehicle's cameras and the UI after stepping the player frame by frame. OverallView
 * puts the car, the overview camera and its easing into one known pose, because the program starts
 * once and keeps its state from earlier tests. Touch sets the fingers and runs one frame, so
 * successive calls make a drag whose step is the difference between their positions.
 */
using UnityEngine;
using Xunit;

public class CameraTests
{
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual); }

    static Transform Overall => CameraControl.getInstance.mOverallViewCamera.transform;
    static Transform Focus => GameObject.Find("CameraFocusPoint").transform;

    // the overall view with the car at the origin and the overview camera 14.14 m behind it, 45 degrees down
    static void OverallView()
    {
        App.LoadSite();
        // Lifts any finger left down by an earlier test, since a touched screen keeps the commands
        // below from moving the camera.
        Input.StandInRelease();
        App.Send("changeToOverallView");
        StandInPlayer.Frames(1);
        App.Send("resetFPS", "12");
        App.Send("setCarPos", "0,0,0");
        App.Send("setCarCameraPos", "0,10,-10");
        App.Send("setCarCameraRotation", "45,0,0");
        // Thirteen frames outlast the easing, which the next test shows is halfway after 6 frames
        // and done after 12.
        StandInPlayer.Frames(13);
    }

    static void Touch(params Vector2[] fingers)
    {
        Input.StandInSetTouches(fingers);
        StandInPlayer.Frames(1);
    }

    [Fact]
    public void SetCarCameraPosAndRotationEaseTheOverviewCameraUnlessTouched()
    {
        OverallView();
        App.Send("setCarCameraPos", "10,20,-30");
        App.Send("setCarCameraRotation", "30,350,0");
        StandInPlayer.Frames(6);
        // Halfway from (0,10,-10) to (10,20,-30) is (5,15,-20). Pitch 45 to 30 is at 37.5. Yaw 0
        // to 350 goes the short way, by -10, so halfway reads 355.
        Near(new Vector3(5, 15, -20), Overall.position);
        Assert.Equal(37.5f, Overall.eulerAngles.x, 1);
        Assert.Equal(355, Overall.eulerAngles.y, 1);
        StandInPlayer.Frames(6);
        Near(new Vector3(10, 20, -30), Overall.position);
        Near(new Vector3(30, 350, 0), Overall.eulerAngles);

        // Commands sent while a finger is down are dropped, not held: after the release the camera
        // stays where it was for 13 more frames.
        Touch(new Vector2(100, 100));
        App.Send("setCarCameraPos", "0,50,0");
        App.Send("setCarCameraRotation", "80,0,0");
        Input.StandInRelease();
        StandInPlayer.Frames(1);
        Vector3 released = Overall.position;
        StandInPlayer.Frames(13);
        Near(released, Overall.position);
        Near(new Vector3(30, 350, 0), Overall.eulerAngles);
    }

    [Fact]
    public void ChangeToOverallViewShowsTheOverviewFullScreenAndTakesTouches()
    {
        App.LoadSite();
        MainVehicle car = VehicleContol.getInstance.mMainCar;
        // A side camera is turned on first, so the switch must also turn it off.
        App.Send("changeToThirdView", "L,5");
        App.Send("changeToOverallView");
        StandInPlayer.Frames(1);
        Camera overall = Overall.GetComponent<Camera>();
        Assert.True(overall.enabled);
        // No target texture means the overview renders to the screen, and the enabled InputControl
        // is what takes the touches.
        Assert.Null(overall.targetTexture);
        Assert.False(car.mVehicleMainCamera.activeSelf);
        Assert.False(car.mThirdCameraLeft.activeSelf);
        Assert.False(MainUI.getInstance.mProjectUI.gameObject.activeSelf);
        Assert.True(InputControl.getInstance.enabled);
    }

    [Fact]
    public void ChangeToVehicleViewProjectsTheOverviewIntoTheUIAndIgnoresTouches()
    {
        App.LoadSite();
        MainVehicle car = VehicleContol.getInstance.mMainCar;
        App.Send("changeToThirdView", "R,5");
        App.Send("changeToVehicleView");
        StandInPlayer.Frames(1);
        Camera overall = Overall.GetComponent<Camera>();
        Assert.True(overall.enabled);
        // In the vehicle view the overview renders into the project render texture that mProjectUI
        // shows, and touches are not taken.
        Assert.Same(CameraControl.getInstance.mOverallViewCamera.mProjectRenderTexture, overall.targetTexture);
        Assert.True(car.mVehicleMainCamera.activeSelf);
        Assert.False(car.mThirdCameraRight.activeSelf);
        Assert.True(MainUI.getInstance.mProjectUI.gameObject.activeSelf);
        Assert.False(InputControl.getInstance.enabled);
    }

    [Fact]
    public void ChangeToThirdViewShowsTheLeftOrRightCamera()
    {
        App.LoadSite();
        MainVehicle car = VehicleContol.getInstance.mMainCar;
        App.Send("changeToVehicleView");
        App.Send("changeToThirdView", "L,5");
        StandInPlayer.Frames(1);
        Assert.False(Overall.GetComponent<Camera>().enabled);
        Assert.False(car.mVehicleMainCamera.activeSelf);
        Assert.True(car.mThirdCameraLeft.activeSelf);
        Assert.False(car.mThirdCameraRight.activeSelf);

        App.Send("changeToThirdView", "R,5");
        StandInPlayer.Frames(1);
        Assert.False(car.mThirdCameraLeft.activeSelf);
        Assert.True(car.mThirdCameraRight.activeSelf);
    }

    [Fact]
    public void OneFingerDragTurnsTheOverallViewWithinThePitchLimits()
    {
        OverallView();
        Touch(new Vector2(900, 500));
        Touch(new Vector2(950, 500));
        // 50 px right: yaw 50 * 0.3; the camera keeps its distance from the focus point
        Assert.Equal(15, Overall.eulerAngles.y, 1);
        Assert.Equal(14.14f, Vector3.Distance(Focus.position, Overall.position), 2);
        // A 100 px drag down lowers the pitch from 45 to 25, and the far drags down and up clamp
        // it at 10 and 80. The focus point stays at the origin throughout.
        Touch(new Vector2(950, 400));
        Assert.Equal(25, Overall.eulerAngles.x, 1);
        Touch(new Vector2(950, -5000));
        Assert.Equal(10, Overall.eulerAngles.x, 1);
        Touch(new Vector2(950, 5000));
        Assert.Equal(80, Overall.eulerAngles.x, 1);
        Near(Vector3.zero, Focus.position);
        // at the lower limit a drag down pans: 100 px * 14.14 m * 0.002 along the camera's up, laid on
        // the ground; also at yaw 42, where the pitch reads back as 79.99999
        Touch(new Vector2(1040, 5000));
        Touch(new Vector2(1040, 4900));
        Assert.Equal(80, Overall.eulerAngles.x, 1);
        // 100 * 14.14 * 0.002 = 2.83 m along the up vector, whose ground part at pitch 80 is sin
        // 80 = 0.985, leaving 2.79 m.
        Assert.Equal(2.79f, Focus.position.magnitude, 2);
    }

    [Fact]
    public void TwoFingersPanAndZoomTheOverallViewOverTheGround()
    {
        OverallView();
        Touch(new Vector2(800, 500), new Vector2(1000, 500));
        // pan 100 px right: 100 * 14.14 m * 0.002
        Touch(new Vector2(900, 500), new Vector2(1100, 500));
        Near(new Vector3(2.83f, 0, 0), Focus.position);
        Near(new Vector3(2.83f, 10, -10), Overall.position);
        // spread 100 px: forward 100 * 14.14 m * 0.005, to 7.07 m from the focus point
        Touch(new Vector2(850, 500), new Vector2(1150, 500));
        // 7.07 m along the 45-degree view direction is 5 m down and 5 m forward, taking the offset
        // from (0,10,-10) to (0,5,-5).
        Near(new Vector3(2.83f, 5, -5), Overall.position);
        // past the focus point or beyond the Ground: nothing moves
        Touch(new Vector2(600, 500), new Vector2(1400, 500));
        Touch(new Vector2(600, 90000), new Vector2(1400, 90000));
        Near(new Vector3(2.83f, 5, -5), Overall.position);
        Near(new Vector3(2.83f, 0, 0), Focus.position);
    }
}
