/*
 * Sends line commands for the loaded site through the command receiver and checks what appears
 * under LineController and on the site's lanes, found by name in mBianHao. Press lines and warning
 * points leave LineController when their time is over, while lanes are shown, hidden, coloured or
 * blinked in place. Timings are checked just before and after each expected change.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LineTests
{
    static T[] Shown<T>() where T : Component
    {
        return GameObject.Find("LineController").GetComponentsInChildren<T>();
    }

    static MeshRenderer Lane(string name)
    {
        return RobotTrainerControl.getInstance.mBianHao[name].GetComponent<MeshRenderer>();
    }

    static void Lanes(string method, params string[] infos)
    {
        App.Send(method, "{\"linecmd\":[" + string.Join(",", infos.Select(i => "{\"lineinfo\":\"" + i + "\"}")) + "]}");
    }

    [Fact]
    public void PressLinesBlinkOnTheGroundForTheLastEntrysSecondsThenGoBackToThePool()
    {
        App.LoadSite();
        int errors = StandInPlayer.Exceptions.Count;
        App.Send("drawPressLine", "{\"lines\":[{\"lineinfo\":\"0,1,2,5,2,9,a,2,0.3\"},{\"lineinfo\":\"0,1,4,5,4,2,b,7,0.2\"}]}");
        StandInPlayer.Frames(1);
        LineRenderer[] lines = Shown<LineRenderer>().OrderBy(l => l.GetPosition(0).z).ToArray();
        Assert.Equal(2, lines.Length);
        // Fields 2 to 5 give the ends as x and z, (1,2) to (5,2), at a fixed height of 0.15. The
        // eighth field gives the colour, 2 green and 7 red, and the ninth gives the width.
        Assert.Equal(new Vector3(1, 0.15f, 2), lines[0].GetPosition(0));
        Assert.Equal(new Vector3(5, 0.15f, 2), lines[0].GetPosition(1));
        Assert.Equal(Color.green, lines[0].sharedMaterial.color);
        Assert.Equal(0.3f, lines[0].widthMultiplier);
        Assert.Equal(Color.red, lines[1].sharedMaterial.color);
        Assert.True(lines.All(l => l.enabled));
        StandInPlayer.Seconds(0.5f);
        // The lines blink: off after 0.5 s, on again after 1 s.
        Assert.True(lines.All(l => !l.enabled));
        StandInPlayer.Seconds(0.5f);
        Assert.True(lines.All(l => l.enabled));
        StandInPlayer.Seconds(0.8f);
        Assert.Equal(2, Shown<LineRenderer>().Length);
        StandInPlayer.Seconds(0.3f);
        // The sixth field asks for 9 s in the first entry and 2 s in the second. Both lines go
        // between 1.8 s and 2.1 s, so the last entry's time holds for all.
        Assert.Empty(Shown<LineRenderer>());
        Assert.Equal(errors, StandInPlayer.Exceptions.Count);
    }

    [Fact]
    public void MoreThanTenPressLinesReuseTheOldest()
    {
        App.LoadSite();
        string entries = string.Join(",", Enumerable.Range(0, 12).Select(i => "{\"lineinfo\":\"0,0," + i + ",2," + i + ",1,l,1,0.1\"}"));
        App.Send("drawPressLine", "{\"lines\":[" + entries + "]}");
        StandInPlayer.Frames(1);
        // Twelve lines share a pool of ten, so the first two, at z 0 and 1, are taken over by the
        // last two.
        Assert.Equal(Enumerable.Range(2, 10), Shown<LineRenderer>().Select(l => (int)l.GetPosition(0).z).OrderBy(z => z));
        StandInPlayer.Seconds(1.1f);
        Assert.Empty(Shown<LineRenderer>());

        // the oldest of ten lines of 2 s goes to a line of 3 s drawn later, which the ten leave alone
        string ten = string.Join(",", Enumerable.Range(0, 10).Select(i => "{\"lineinfo\":\"0,0," + i + ",2," + i + ",2,l,1,0.1\"}"));
        App.Send("drawPressLine", "{\"lines\":[" + ten + "]}");
        StandInPlayer.Seconds(0.5f);
        App.Send("drawPressLine", "{\"lines\":[{\"lineinfo\":\"0,0,20,2,20,3,l,1,0.1\"}]}");
        StandInPlayer.Seconds(2.1f);
        Assert.Equal(new[] { 20 }, Shown<LineRenderer>().Select(l => (int)l.GetPosition(0).z));
        Assert.True(Shown<LineRenderer>()[0].enabled);
        StandInPlayer.Seconds(1f);
        Assert.Empty(Shown<LineRenderer>());
    }

    [Fact]
    public void WarningPointsStandAboveTheGroundUntilTheirSecondsAreOver()
    {
        App.LoadSite();
        int errors = StandInPlayer.Exceptions.Count;
        App.Send("drawWarningPoint", "{\"point\":[{\"pointinfo\":\"0,1,2,0.5,1\"},{\"pointinfo\":\"0,-3,6,1.5,1\"}]}");
        StandInPlayer.Frames(1);
        // 0,1,2,0.5,1 stands at x 1, z 2, height 0.5, and its last field, 1 s, removes both points
        // between 0.9 s and 1.1 s.
        Assert.Equal(new[] { new Vector3(-3, 1.5f, 6), new Vector3(1, 0.5f, 2) },
            Shown<MeshRenderer>().Select(r => r.transform.position).OrderBy(p => p.x));
        StandInPlayer.Seconds(0.9f);
        Assert.Equal(2, Shown<MeshRenderer>().Length);
        StandInPlayer.Seconds(0.2f);
        Assert.Empty(Shown<MeshRenderer>());
        Assert.Equal(errors, StandInPlayer.Exceptions.Count);
    }

    [Fact]
    public void LaneStatesShowBlinkOrHideLanesInTheirColour()
    {
        App.LoadSite();
        Lanes("setLineState", "1,2,1,0,3", "2,3,1,1,2", "3,4,0,0,1");
        StandInPlayer.Frames(1);
        // 1,2,1,0,3 shows lane 1-2 steady in yellow, 2,3,1,1,2 shows 2-3 blinking in green, and
        // 3,4,0,0,1 hides 3-4. The blinking lane is off at 1 s and on at 2 s.
        Assert.True(Lane("1-2").enabled);
        Assert.Equal(Color.yellow, Lane("1-2").sharedMaterial.color);
        Assert.True(Lane("2-3").enabled);
        Assert.Equal(Color.green, Lane("2-3").sharedMaterial.color);
        Assert.False(Lane("3-4").enabled);
        StandInPlayer.Seconds(1f);
        Assert.False(Lane("2-3").enabled);
        Assert.True(Lane("1-2").enabled);
        StandInPlayer.Seconds(1f);
        Assert.True(Lane("2-3").enabled);
    }

    [Fact]
    public void LaneColourKeepsTheLowestUntilHiddenShortEntriesAreSkippedAndAnUnknownLaneHidesAll()
    {
        App.LoadSite();
        Lanes("setLineState", "1,2,0,0,0", "1,2,1,0,3", "1,2,1,0,4", "2,3,1,0,1", "2,3,0,0");
        // After a hiding entry, colour 3 and then 4 leaves yellow, since the lower number stays.
        // The four-field entry for 2-3 is skipped, so that lane stays shown.
        Assert.Equal(Color.yellow, Lane("1-2").sharedMaterial.color);
        Assert.True(Lane("2-3").enabled);
        Lanes("setLineState", "1,2,0,0,3", "1,2,1,0,4");
        // Hiding first lets the later colour 4 take over, giving red.
        Assert.Equal(Color.red, Lane("1-2").sharedMaterial.color);
        Lanes("setLineState", "9,9,1,0,1");
        // A lane the site lacks, 9-9, hides every lane.
        Assert.False(Lane("1-2").enabled || Lane("2-3").enabled || Lane("3-4").enabled);
    }

    [Fact]
    public void LaneTwinkleBlinksAndStopsInTheLanesColour()
    {
        App.LoadSite();
        Lanes("setLineState", "1,2,0,0,0", "1,2,1,0,3");
        Lanes("setLineTwinkle", "1,2,1");
        StandInPlayer.Seconds(1.1f);
        Assert.False(Lane("1-2").enabled);
        StandInPlayer.Seconds(1f);
        // 1,2,1 starts the blink, off at 1.1 s and on at 2.1 s. 1,2,0 stops it with the lane shown
        // in its yellow.
        Assert.True(Lane("1-2").enabled);
        Lanes("setLineTwinkle", "1,2,0");
        StandInPlayer.Seconds(1.1f);
        Assert.True(Lane("1-2").enabled);
        Assert.Equal(Color.yellow, Lane("1-2").sharedMaterial.color);
    }
}
