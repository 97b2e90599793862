/*
 * Exercises the project's helper components and static helpers one at a time, mostly on fresh
 * objects made after the program has started, so the running player drives their frame events.
 * Time advances by stepping StandInPlayer frames, and each test that makes objects destroys them
 * at the end. Animation, tween and button tests read results frame by frame, and the vehicle test
 * reads a private list by reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The helper components and calls the project offers its scenes, each on a new object.</summary>
public class HelperTests
{
    /// <summary>
    /// Starts the program first so that the player's frames run the new object's components.
    /// </summary>
    static GameObject New(string name)
    {
        App.Start();
        return new GameObject(name);
    }

    [Fact]
    public void AnimationWatcherReportsEachPlayOfAListedClipWithItsOwnDuration()
    {
        GameObject go = New("Door");
        var seen = new List<string>();
        Animation anim = go.AddComponent<Animation>();
        MHAnimation.CreateWithAnimator(go, anim).addClipWithEvent("open", n => seen.Add("start " + n), (n, t) => seen.Add("end " + n + " " + t.ToString("0.00")));
        // idle is not a listed clip, so it gives no event.
        anim.Play("idle");
        for (int i = 0; i < 2; i++)
        {
            StandInPlayer.Frames(2);
            anim.Play("open");
            // 30 frames report 0.50 s, so each frame advances 1/60 s here, and each play reports
            // its own 0.50, not a running total.
            StandInPlayer.Frames(30);
            anim.Stop("open");
        }
        StandInPlayer.Frames(2);
        Assert.Equal(new[] { "start open", "end open 0.50", "start open", "end open 0.50" }, seen);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void MecanimWatcherReportsEachEntryToAListedStateWithItsOwnDuration()
    {
        GameObject go = New("Runner");
        var seen = new List<string>();
        Animator animator = go.AddComponent<Animator>();
        MHMecAnimator.CreateWithAnimator(go, animator).addClipWithEvent("Jump", "Jump", n => seen.Add("start " + n), (n, t) => seen.Add("end " + n + " " + t.ToString("0.00")));
        // Playing Jump on layer 1 adds nothing to seen: only the two plays in the loop are
        // reported, each lasting 15 frames, or 0.25 s.
        animator.Play("Jump", 1);
        for (int i = 0; i < 2; i++)
        {
            StandInPlayer.Frames(2);
            animator.Play("Jump");
            StandInPlayer.Frames(15);
            animator.Play("Idle");
        }
        StandInPlayer.Frames(2);
        Assert.Equal(new[] { "start Jump", "end Jump 0.25", "start Jump", "end Jump 0.25" }, seen);
        UnityEngine.Object.DestroyImmediate(go);
    }

    // the scale's x at each turn of direction, and the last one
    static List<float> Turns(List<float> xs)
    {
        var turns = new List<float>();
        int dir = 0;
        for (int i = 1; i < xs.Count; i++)
        {
            // Rounding the step to 5 places keeps float noise from counting as a move. Flat steps
            // leave dir as it was, so a plateau between two moves in one direction is not a turn.
            int d = Math.Sign(Math.Round(xs[i] - xs[i - 1], 5));
            // For xs = 1, 0.7, 1.2, 1 the steps go down, up, down, so 0.7 and 1.2 are turns, and
            // the last value 1 is added after the loop.
            if (d != 0 && dir != 0 && d != dir) turns.Add(xs[i - 1]);
            if (d != 0) dir = d;
        }
        turns.Add(xs.Last());
        return turns.Select(x => (float)Math.Round(x, 2)).ToList();
    }

    [Fact]
    public void ButtonBouncesThroughSixScalesAndRestartsEachInterval()
    {
        GameObject go = New("Button");
        MHButtonAnimate button = go.AddComponent<MHButtonAnimate>();
        button.mIsLoop = true;
        button.mInterval = 1f;
        var xs = new List<float>();
        for (int i = 0; i < 160; i++) { StandInPlayer.Frame(); xs.Add(go.transform.localScale.x); }
        float[] chain = { 0.7f, 1.2f, 0.95f, 1.05f, 0.97f, 1f };
        // The 1 ending the first bounce counts as a turn because the scale rose to it from 0.97
        // and the next bounce falls from it toward 0.7.
        Assert.Equal(chain.Concat(chain), Turns(xs));
        Assert.Equal(1f, xs[58]);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void SliderTweenFillsTheBarFromItsCurrentAmount()
    {
        GameObject go = New("Bar");
        UISprite bar = go.AddComponent<UISprite>();
        bar.fillAmount = 0.2f;
        TweenSlider.Begin(go, 0.5f, 1f);
        StandInPlayer.Frames(15);
        // 0.25 s of the 0.5 s tween is halfway from 0.2 to 1, that is 0.6. A tween starting from 0
        // would give 0.5 here.
        Assert.Equal(0.6f, bar.fillAmount, 3);
        StandInPlayer.Frames(20);
        Assert.Equal(1f, bar.fillAmount, 3);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void SpriteFromAtlasIsSizedToItsPixelsAtDepthZeroBesideDeeperSprites()
    {
        GameObject atlas = New("TestAtlas");
        atlas.AddComponent<UIAtlas>().spriteList.Add(new UISpriteData { name = "btn", width = 120, height = 40 });
        MHResourceCache.getInstance.load(atlas);
        GameObject panel = New("Panel");
        // The first sprite is set to depth 3 to show that the next one still starts at 0 rather
        // than above its sibling.
        MHSprite.spriteWithTexture(panel, "TestAtlas", "btn").depth = 3;
        UISprite sprite = MHSprite.spriteWithTexture(panel, "TestAtlas", "btn");
        Assert.Same(panel.transform, sprite.transform.parent);
        Assert.Equal(new[] { 120, 40, 0 }, new[] { sprite.width, sprite.height, sprite.depth });
        UnityEngine.Object.DestroyImmediate(panel);
        UnityEngine.Object.DestroyImmediate(atlas);
    }

    // 1920x1080 has the design ratio 16:9
    [Fact]
    public void BackgroundWidensByItsOverlapAndKeepsItsOneCollider()
    {
        GameObject go = New("Background");
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.width = 1000;
        go.AddComponent<BoxCollider>();
        go.AddComponent<MHSetBackgroundScale>();
        StandInPlayer.Frames(1);
        // At the design ratio the sprite still widens by 20, and the single collider is resized to
        // match instead of a second one being added.
        Assert.Equal(1020, sprite.width);
        Assert.Equal(1020f, go.GetComponents<BoxCollider>().Single().size.x);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void ObjectScaleBecomesTheScreenRatioInWidthAndOneElsewhere()
    {
        GameObject go = New("Object");
        go.transform.localScale = new Vector3(3, 2, 2);
        go.AddComponent<MHSetGameObjectScale>();
        StandInPlayer.Frames(1);
        // At 16:9 the ratio in width is 1, so (3,2,2) becomes (1,1,1).
        Assert.Equal(new Vector3(1, 1, 1), go.transform.localScale);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void ScrollViewDragsWithPressedTouchAndCentresNearestItem()
    {
        GameObject panel = New("Panel");
        panel.transform.position = new Vector3(100, 0, 0);
        GameObject content = new GameObject("Content");
        content.transform.SetParent(panel.transform, false);
        MHCenterScrollView view = content.AddComponent<MHCenterScrollView>();
        for (int i = 0; i < 3; i++)
            new GameObject("Item" + i).transform.SetParent(content.transform, false);
        for (int i = 0; i < 3; i++)
            content.transform.GetChild(i).localPosition = new Vector3(300 * i, 0, 0);
        GameObject touch = new GameObject("Touch");
        touch.transform.SetParent(panel.transform, false);
        touch.AddComponent<MHCenterScrollViewTouch>().mMHCenterScrollView = view;

        touch.SendMessage("OnPress", true);
        touch.SendMessage("OnDrag", new Vector2(-250, 30));
        // The drag's x moves the content, and its y of 30 is dropped.
        Assert.Equal(new Vector3(-250, 0, 0), content.transform.localPosition);
        touch.SendMessage("OnPress", false);
        // Items sit at 0, 300 and 600, and after -250 they are at -250, 50 and 350. Item 1 is
        // nearest, so the content moves to -300, putting it at the panel's x of 100 without
        // waiting a frame.
        Assert.Equal(100f, content.transform.GetChild(1).position.x, 3);

        view.enabled = false;
        touch.SendMessage("OnPress", true);
        touch.SendMessage("OnDrag", new Vector2(-250, 0));
        // With the view disabled, the drag leaves the content at -300.
        Assert.Equal(-300f, content.transform.localPosition.x, 3);
        UnityEngine.Object.DestroyImmediate(panel);
    }

    [Fact]
    public void EventTriggerListenerCallsEachHandlerWithItsData()
    {
        GameObject go = New("Item");
        var seen = new List<string>();
        MHUEventTriggerListener l = MHUEventTriggerListener.Get(go, 7);
        l.onClick = d => seen.Add("click " + d);
        l.onDown = d => seen.Add("down " + d);
        l.onEnter = d => seen.Add("enter " + d);
        l.onExit = d => seen.Add("exit " + d);
        l.onUp = d => seen.Add("up " + d);
        l.onSelect = d => seen.Add("select " + d);
        l.onUpdateSelect = d => seen.Add("update " + d);
        EventTrigger t = go.GetComponent<EventTrigger>();
        var p = new PointerEventData();
        t.OnPointerEnter(p); t.OnPointerDown(p); t.OnPointerUp(p); t.OnPointerClick(p); t.OnPointerExit(p);
        t.OnSelect(p); t.OnUpdateSelected(p);
        // Every handler gets the 7 passed to Get, in the order the events were raised, and a
        // second Get on the object returns the listener already there.
        Assert.Equal(new[] { "enter 7", "down 7", "up 7", "click 7", "exit 7", "select 7", "update 7" }, seen);
        Assert.Same(l, MHUEventTriggerListener.Get(go, 8));
        UnityEngine.Object.DestroyImmediate(go);
    }

    class CullingProbe : MonoBehaviour
    {
        public bool mInverted;
        void OnPreRender() { mInverted = GL.invertCulling; }
    }

    [Fact]
    public void MirrorFlipCameraMirrorsTheImageAndCullingOnlyWhileRendering()
    {
        GameObject go = New("MirrorCamera");
        Camera cam = go.AddComponent<Camera>();
        Vector3 right = new Vector3(1, 0, 5);
        float plainX = cam.WorldToScreenPoint(right).x;
        go.AddComponent<MirrorFlipCamera>().flipHorizontal = true;
        CullingProbe probe = go.AddComponent<CullingProbe>();
        StandInPlayer.Frames(2);
        Assert.True(plainX > 960);
        // Flipping mirrors screen x about the middle of the 1920-pixel-wide screen, so a point
        // right of centre at plainX lands at 1920 - plainX. Inverted culling holds only while
        // rendering.
        Assert.Equal(1920 - plainX, cam.WorldToScreenPoint(right).x, 2);
        Assert.True(probe.mInverted);
        Assert.False(GL.invertCulling);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void BundledShadersAreLookedUpAgainByName()
    {
        GameObject go = New("Bundle");
        Material bundled = new Material(new Shader { name = "Mobile/Diffuse" });
        go.AddComponent<MeshRenderer>().sharedMaterial = bundled;
        GameObject body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = bundled;
        go.AddComponent<DLFixShader>();
        StandInPlayer.Frames(1);
        Assert.Same(Shader.Find("Mobile/Diffuse"), go.GetComponent<MeshRenderer>().sharedMaterial.shader);
        Assert.Same(Shader.Find("Mobile/Diffuse"), body.GetComponent<SkinnedMeshRenderer>().sharedMaterial.shader);
        // The renderers now hold materials with the shader found by name, while the bundled
        // material keeps its own shader, so they were given new materials rather than having this
        // one changed.
        Assert.NotSame(Shader.Find("Mobile/Diffuse"), bundled.shader);
        UnityEngine.Object.DestroyImmediate(go);
    }

    // the memory rates the device as one level, so one of two others set before stays only if kept
    [Fact]
    public void DeviceIsRatedOnceAndKeepsItsLevel()
    {
        // NONE makes getDeviceLevel rate the device, and a level set directly is then returned
        // unchanged.
        MHDeviceConfigure.mDeviceLevel = MHDeviceConfigure.DeviceLevel.NONE;
        Assert.NotEqual(MHDeviceConfigure.DeviceLevel.NONE, MHDeviceConfigure.getDeviceLevel());
        foreach (var level in new[] { MHDeviceConfigure.DeviceLevel.LOW, MHDeviceConfigure.DeviceLevel.HIGH })
        {
            MHDeviceConfigure.mDeviceLevel = level;
            Assert.Equal(level, MHDeviceConfigure.getDeviceLevel());
        }
    }

    [Fact]
    public void BezierFollowsItsCurveAtTheEndsHeight()
    {
        MHBezier curve = new MHBezier(new Vector3(0, 0, 1), new Vector3(2, 4, 2), new Vector3(4, 0, 3));
        Assert.Equal(new Vector3(0, 0, 3), curve.getPointAtTime(0));
        // A quadratic Bezier at 0.5 gives 0.25*(0,0) + 0.5*(2,4) + 0.25*(4,0) = (2,2) in x and y.
        // z is not blended but taken from the end point, 3, even at time 0.
        Assert.Equal(new Vector3(2, 2, 3), curve.getPointAtTime(0.5f));
        Assert.Equal(new Vector3(4, 0, 3), curve.getPointAtTime(1));
    }

    [Fact]
    public void VehicleBuildsConfiguredBehavioursInOrderAndReleasesThem()
    {
        GameObject go = New("AICar");
        Vehicle car = go.AddComponent<Vehicle>();
        var node = new EnviromentInfo.VehicleNode((Hashtable)MHTool.jsonDecode(
            "{\"Type\":1,\"VehicleBehavior\":[{\"ClassName\":\"VehicleWayPointBehavior\"},{\"ClassName\":\"-1\"},{\"ClassName\":\"VehicleAIBehavior\"}]}"));
        car.start(go.AddComponent<VehicleWayPoint>(), node);
        var list = (MHBetterList<VehicleBehaviorBase>)typeof(Vehicle).GetField("mBehaviorList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(car);
        // The entry with ClassName -1 is skipped, and the other two keep the order given.
        Assert.Equal(new[] { typeof(VehicleWayPointBehavior), typeof(VehicleAIBehavior) }, Enumerable.Range(0, list.size).Select(i => list[i].GetType()));
        car.update();
        car.releaseRes();
        // releaseRes empties the list, and a new start, even with no waypoint, builds the same two
        // behaviours again.
        Assert.Equal(0, list.size);
        car.start(null, node);
        Assert.Equal(2, list.size);
        UnityEngine.Object.DestroyImmediate(go);
    }
}
