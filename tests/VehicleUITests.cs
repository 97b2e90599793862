/*
 * Drives the vehicle UI parts under MainUI through App.Send and frame steps: mirrors, distance and
 * mirror lines, the minimap, the small camera window and the debug panel. Line and Cmd build the
 * JSON the line commands read: a linecmd array of objects, each with a lineinfo of name, two x,z
 * end points and a colour code. Several tests first send "L,0,0" and "R,0,0", so mirrors left open
 * by another test don't shift their starting positions and sizes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Mirror views, distance lines, minimap, small camera window and debug panel.</summary>
public class VehicleUITests
{
    static MainVehicleUI Ui { get { return MainUI.getInstance.mMainVehicleUI; } }

    static string Label(GameObject line) { return line.transform.Find("Label/Text").GetComponent<Text>().text; }

    static string Line(string name, float x1, float z1, float x2, float z2, int colour)
    {
        // Line("dA",0,2,1,2,1) gives {"lineinfo":"dA,0,2,1,2,1"}; the numbers take the current
        // culture's format.
        return "{\"lineinfo\":\"" + name + "," + x1 + "," + z1 + "," + x2 + "," + z2 + "," + colour + "\"}";
    }

    static string Cmd(params string[] lines) { return "{\"linecmd\":[" + string.Join(",", lines) + "]}"; }

    [Fact]
    public void MirrorOpensTwiceAsBigInOneStepClosesBackAndMovesUpByHeight()
    {
        App.LoadSite();
        App.Send("setVehicleUI", "L,0,0");
        App.Send("setVehicleUI", "R,0,0");
        StandInPlayer.Frames(1);
        // Measured with the mirror closed, this is the position closing must bring it back to.
        Vector2 home = Ui.mLeftMirror.anchoredPosition;
        GameObject camera = VehicleContol.getInstance.mMainCar.mVehicleCamera[0];

        App.Send("setVehicleUI", "L,0.472,0.492");
        StandInPlayer.Frames(1);
        Assert.True(Ui.mLeftMirror.gameObject.activeInHierarchy);
        Assert.True(camera.activeSelf);
        Assert.Same(camera.GetComponent<Camera>().targetTexture, Ui.mLeftImage.GetComponent<RawImage>().texture);
        // Opening doubles both the position and the scale in the same frame; mIsLeftBig only turns
        // true a frame later.
        Assert.Equal(home * 2, Ui.mLeftMirror.anchoredPosition);
        Assert.Equal(new Vector3(2, 2, 0), Ui.mLeftMirror.localScale);
        StandInPlayer.Frames(1);
        Assert.True(Ui.mIsLeftBig);

        App.Send("setVehicleUI", "L,0,0");
        StandInPlayer.Frames(1);
        Assert.False(Ui.mLeftMirror.gameObject.activeInHierarchy);
        Assert.False(camera.activeSelf);
        Assert.Equal(home, Ui.mLeftMirror.anchoredPosition);
        Assert.Equal(Vector2.one, (Vector2)Ui.mLeftMirror.localScale);

        Vector2 right = Ui.mRightMirror.anchoredPosition;
        App.Send("setVehicleUIHeight", "10");
        App.Send("setVehicleUIHeight", "10");
        // Each height of 10 adds 10 to y, so two sends move both mirrors up 20.
        Assert.Equal(home + new Vector2(0, 20), Ui.mLeftMirror.anchoredPosition);
        Assert.Equal(right + new Vector2(0, 20), Ui.mRightMirror.anchoredPosition);
    }

    [Fact]
    public void AFirstMirrorOpeningAtTheBaseRatioOrWithoutAHeightRatioKeepsTheMirrorsSize()
    {
        App.LoadSite();
        // a vehicle UI that has not opened a mirror yet, made as MainUI makes its own
        MainVehicleUI ui = MHWidget.Instantiate("UI/MainVehicleUI").GetComponent<MainVehicleUI>();
        ui.start();
        Vector2 home = ui.mLeftMirror.anchoredPosition;
        ui.setVehicleUI("L,0.2,0");
        // Called by hand because this object is not stepped with MainUI's UI.
        ui.fixedUpdate();
        Assert.Equal(new Vector3(1, 1, 0), ui.mLeftMirror.localScale);
        Assert.Equal(home, ui.mLeftMirror.anchoredPosition);
        ui.setVehicleUI("L,0,0");
        // Closing and destroying it leaves no second vehicle UI for other tests.
        Object.DestroyImmediate(ui.gameObject);
    }

    [Fact]
    public void DistanceLineEasesToItsTargetOverTheProjectionOrOnScreenAndHidesOnEqualEnds()
    {
        App.LoadSite();
        App.Send("changeToVehicleView");
        // dA runs (0,2) to (1,2), 1 m, shown as 100cm in red for code 1. dB runs (1,3) to (1,5), 2
        // m, shown as 200cm with code 4.
        App.Send("drawDisLine", Cmd(Line("dA", 0, 2, 1, 2, 1), Line("dB", 1, 3, 1, 5, 4)));
        StandInPlayer.Frames(1);
        GameObject a = MainUI.getInstance.mLineUI.mLineUiDisInfo["dA"].gameObject, b = MainUI.getInstance.mLineUI.mLineUiDisInfo["dB"].gameObject;
        Assert.Same(MainUI.getInstance.mProjectUI.mProjectMask, a.transform.parent);
        Assert.True(a.activeInHierarchy);
        Assert.Equal("100cm", Label(a));
        Assert.Equal(Color.red, a.transform.Find("Label/Text").GetComponent<Text>().color);
        Assert.Equal("200cm", Label(b));
        Assert.Equal(new Color(0, 0xE5 / 255f, 0x99 / 255f, 1), b.transform.Find("Label/Text").GetComponent<Text>().color);

        App.Send("drawDisLine", Cmd(Line("dA", 0, 2, 2, 2, 3)));
        StandInPlayer.Frames(3);
        // The length eases from 1 m to 2 m over 12 frames, so after 3 frames it reads 100 + 100 ×
        // 3/12 = 125cm; after 13 frames it reads 200cm, in yellow for code 3.
        Assert.Equal("125cm", Label(a));
        StandInPlayer.Frames(10);
        Assert.Equal("200cm", Label(a));
        Assert.Equal(Color.yellow, a.transform.Find("Label/Text").GetComponent<Text>().color);

        App.Send("changeToOverallView");
        StandInPlayer.Frames(1);
        // The label sits at the screen point of the line's midpoint, (1,0,2). Subtracting 960 and
        // 540, half of 1920×1080, measures it from the screen centre.
        Vector3 screen = CameraControl.getInstance.mOverallViewCamera.GetComponent<Camera>().WorldToScreenPoint(new Vector3(1, 0, 2));
        RectTransform rect = a.GetComponent<RectTransform>();
        Assert.Same(Ui.transform, rect.parent);
        Assert.Equal(screen.x - 960, rect.anchoredPosition.x, 2);
        Assert.Equal(screen.y - 540, rect.anchoredPosition.y, 2);

        // Equal ends, (1,1) to (1,1), hide the line.
        App.Send("drawDisLine", Cmd(Line("dA", 1, 1, 1, 1, 2)));
        StandInPlayer.Frames(1);
        Assert.False(a.activeSelf);
        App.Send("changeToVehicleView");
    }

    [Fact]
    public void MirrorLineShowsOnlyWhileItsMirrorIsBig()
    {
        App.LoadSite();
        App.Send("setVehicleUI", "L,0,0");
        App.Send("setVehicleUI", "R,0,0");
        // L runs (−2,−3) to (−2,−6), 3 m, so its label reads 300cm. R mirrors it in x, which is
        // why their x positions are opposite.
        App.Send("drawHsjUiLine", Cmd(Line("L", -2, -3, -2, -6, 1), Line("R", 2, -3, 2, -6, 2)));
        StandInPlayer.Frames(2);
        GameObject l = MainUI.getInstance.mLineUI.mLineHsjUiDisInfo["L"].gameObject, r = MainUI.getInstance.mLineUI.mLineHsjUiDisInfo["R"].gameObject;
        Assert.False(l.activeInHierarchy);

        App.Send("setVehicleUI", "L,0.472,0.492");
        App.Send("setVehicleUI", "R,0.472,0.492");
        StandInPlayer.Frames(3);
        Assert.Same(Ui.mLeftMask, l.transform.parent);
        Assert.Same(Ui.mRightMask, r.transform.parent);
        Assert.True(l.activeInHierarchy && r.activeInHierarchy);
        Assert.Equal(Vector3.one, l.transform.localScale);
        Assert.Equal(Vector3.one, r.transform.localScale);
        Assert.Equal("300cm", Label(l));
        Vector2 lp = l.GetComponent<RectTransform>().anchoredPosition, rp = r.GetComponent<RectTransform>().anchoredPosition;
        Assert.NotEqual(Vector2.zero, lp);
        Assert.Equal(-rp.x, lp.x, 2);

        App.Send("setVehicleUI", "L,0,0");
        StandInPlayer.Frames(1);
        Assert.False(l.activeInHierarchy);
        // Closing the left mirror shrinks only its line to zero; the right one keeps scale one.
        Assert.Equal(Vector3.zero, l.transform.localScale);
        Assert.Equal(Vector3.one, r.transform.localScale);
    }

    [Fact]
    public void MinimapGrowsToFullScreenOverTwelveFramesAndBackAndFades()
    {
        App.LoadSite();
        GameObject map = GameObject.Find("MapUI");
        Assert.True(map.activeInHierarchy);
        // the loaded site lays the map out small; no other test changes its view
        RectTransform frame = map.transform.Find("Frame") as RectTransform;
        // The small frame is 480×405. Its anchored position is minus half its size, (−240,
        // −202.5), and at full screen it is (−960, −540).
        Assert.Equal(new Vector2(480, 405), frame.sizeDelta);

        App.Send("changeMapView");
        StandInPlayer.Frames(6);
        // Six frames in, the width lies strictly between the two sizes; the full grow takes at
        // most 13 frames.
        Assert.InRange(frame.sizeDelta.x, 481, 1919);
        StandInPlayer.Frames(7);
        Assert.Equal(new Vector2(1920, 1080), frame.sizeDelta);
        Assert.Equal(new Vector2(-960, -540), frame.anchoredPosition);
        App.Send("changeMapView");
        StandInPlayer.Frames(13);
        Assert.Equal(new Vector2(480, 405), frame.sizeDelta);
        Assert.Equal(new Vector2(-240, -202.5f), frame.anchoredPosition);

        CanvasGroup group = map.GetComponent<CanvasGroup>();
        App.Send("changeMapState", "0");
        // Twelve frames into the fade, alpha is partway; by 72 frames it is 0, and showing again
        // takes 72 frames back to 1.
        StandInPlayer.Frames(12);
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        StandInPlayer.Frames(60);
        Assert.Equal(0f, group.alpha);
        App.Send("changeMapState", "1");
        StandInPlayer.Frames(72);
        Assert.Equal(1f, group.alpha);
    }

    [Fact]
    public void SmallWindowShowsTheSelectedCamerasTwoToFour()
    {
        App.LoadSite();
        GameObject[] cameras = VehicleContol.getInstance.mMainCar.mVehicleCamera;
        // The three flags select front, rear and top, cameras 2, 3 and 4; the 0 leaves Rear hidden
        // and camera 3 off.
        App.Send("changeToSamllView", "1,0,1");
        StandInPlayer.Frames(1);
        GameObject window = GameObject.Find("SmallUI").transform.Find("Window").gameObject;
        Assert.True(window.activeInHierarchy);
        Assert.Same(cameras[2].GetComponent<Camera>().targetTexture, window.transform.Find("Front").GetComponent<RawImage>().texture);
        Assert.Same(cameras[4].GetComponent<Camera>().targetTexture, window.transform.Find("Top").GetComponent<RawImage>().texture);
        Assert.False(window.transform.Find("Rear").gameObject.activeSelf);
        Assert.True(cameras[2].activeSelf && cameras[4].activeSelf);
        Assert.False(cameras[3].activeSelf);

        // All flags 0 hide the window and switch the chosen cameras off again.
        App.Send("changeToSamllView", "0,0,0");
        StandInPlayer.Frames(1);
        Assert.False(window.activeInHierarchy);
        Assert.False(cameras[2].activeSelf || cameras[4].activeSelf);
    }

    [Fact]
    public void DebugPanelOpensAndCloses()
    {
        App.Start();
        MainUI.getInstance.showDebugUI();
        GameObject panel = GameObject.Find("RTDebugUI");
        Assert.True(panel.activeInHierarchy);
        // The panel text starts with the screen size, 1920×1080.
        Assert.StartsWith("Screen 1920x1080", panel.GetComponentInChildren<Text>().text);
        MainUI.getInstance.closeDebugUI();
        Assert.False(panel.activeInHierarchy);
    }
}
