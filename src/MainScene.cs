/*
 * Bootstraps the game without a scene: on player load it creates MainScene and GameController, and
 * start later builds the camera, UI, event system, platform receiver and controllers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 游戏主入口：启动时创建 MainScene 与 GameController；GameController.Start 调用 start 搭建场景。
/// </summary>
public class MainScene : MHGameObject
{
    private static MainScene mMainScene = null;

    void Awake()
    {
        // Awake runs inside AddComponent, so getInstance is set as soon as onLoad's first line
        // returns.
        mMainScene = this;
    }

    public static MainScene getInstance
    {
        get { return mMainScene; }
    }

    //播放器启动时调用（没有场景）
    [RuntimeInitializeOnLoadMethod]
    static void onLoad()
    {
        new GameObject("MainScene").AddComponent<MainScene>();
        //创建 GameController，它的 Start 会调用 start
        _ = GameController.getInstance;
    }

    /// <summary>
    /// 按顺序搭建场景：3D 根、摄像机（要在任何 CameraControl.getInstance 之前）、主UI、事件系统、平台消息接收者，然后是其他控制器。
    /// </summary>
    public void start()
    {
        GameObject _root = RobotTrainerControl.getInstance.getGameObject;
        MHWidget.addChildWithPrefab(_root, MHWidget.Instantiate("3D/CameraControl"));
        MHWidget.Instantiate("UI/MainUI");
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The host looks this object up by this exact name to deliver commands.
        new GameObject("PlatformCallReceiver").AddComponent<PlatformCallReceiver>();

        // Reading each getter creates that controller; the discarded value exists only for this
        // side effect.
        _ = VehicleContol.getInstance;
        _ = EnvironmentControl.getInstance;
        _ = InputControl.getInstance;
        _ = LineController.getInstance;
    }
}
