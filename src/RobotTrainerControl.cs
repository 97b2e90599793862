/*
 * Acts as the root object named 3D, which owns the sub-controllers and drives them. Its Unity
 * callbacks call their lowercase start, fixedUpdate and update methods, which Unity does not call
 * itself. Start runs the sub-controllers in a fixed order and then reports to GameController and
 * the host that initialisation is done. The public methods receive host commands as strings and
 * route them to the camera, vehicle, line and UI controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Timers;
using System.Globalization;

public class RobotTrainerControl : MHGameObject {

    static RobotTrainerControl mInstance;
    static readonly object mLock = new object();

    void Awake() {

        // A second instance destroys its own object, so only the first root stays.
        if (mInstance != null) {
            Destroy(gameObject);
            return;
        }
        mInstance = this;
        gameObject.name = "3D";
    }
    public static RobotTrainerControl getInstance {

        get {

            if (null == mInstance) {

                lock (mLock) {

                    GameObject _tempObj = new GameObject();
                    _tempObj.name = "3D";
                    mInstance = _tempObj.AddComponent<RobotTrainerControl>();
                }
            }
            return mInstance;
        }
    }
    /// <summary>
    /// InputControl and LineController are started before the first Update uses them. VehicleContol
    /// creates the default car before changeToVehicleView asks it to show its view.
    /// </summary>
    private void Start() {

        CameraControl.getInstance.start();
        VehicleContol.getInstance.start();
        EnvironmentControl.getInstance.start();
        InputControl.getInstance.start();
        LineController.getInstance.start();

        changeToVehicleView();

        GameController.getInstance.mIsInitCompleted = true;
        UnityCallPlatform.getInstance().setInitUnityCompleted();
    }

    private void FixedUpdate() {

        EnvironmentControl.getInstance.fixedUpdate();
        VehicleContol.getInstance.fixedUpdate();
        CameraControl.getInstance.fixedUpdate();
        // InputControl is driven by hand, so its enabled flag is checked here. The view switches
        // below toggle that flag.
        if (InputControl.getInstance.enabled)
            InputControl.getInstance.fixedUpdate();
    }
    void Update() {

        EnvironmentControl.getInstance.update();
        VehicleContol.getInstance.update();
        CameraControl.getInstance.update();
        if (InputControl.getInstance.enabled)
            InputControl.getInstance.update();
        LineController.getInstance.update();
    }

    #region Camera

    /// <summary>
    /// 切换到车辆视角
    /// </summary>
    public void changeToVehicleView() {

        VehicleContol.getInstance.showVehicleView();
        CameraControl.getInstance.changeToVehicleView();

        // Touch input only drives the overall camera, so it is off in vehicle view and on in
        // overall view. The third-person view leaves the flag as it was.
        InputControl.getInstance.enabled = false;
        VehicleContol.getInstance.hideThirdCamera();
    }
    /// <summary>
    /// 切换到全局视角
    /// </summary>
    public void changeToOverallView() {

        VehicleContol.getInstance.hideVehicleView();
        CameraControl.getInstance.changeToOverallView();

        InputControl.getInstance.enabled = true;
        VehicleContol.getInstance.hideThirdCamera();
    }
    /// <summary>
    /// 切换到第三人视角
    /// </summary>
    public void changeToThirdView(string _cameraThird) {

        // Expects "type,distance", for example "back,5.5", in any device culture.
        string _cameraType = _cameraThird.Split(',')[0];
        float _cameraDis = float.Parse(_cameraThird.Split(',')[1], CultureInfo.InvariantCulture);
        VehicleContol.getInstance.hideVehicleView();
        CameraControl.getInstance.changeToThirdCamera();
        VehicleContol.getInstance.showThirdCamera(_cameraType, _cameraDis);
    }
    /// <summary>
    /// 切换地图视角
    /// </summary>
    public void changeMapView() {

        MainUI.getInstance.changeMapView();
    }

    /// <summary>
    /// 改变调整灯
    /// </summary>
    /// <param name="_state"> 状态，1为前进灯，2为左转灯，3为右转灯，4为辅路灯，5为警告灯，6为定位正常灯，7为定位复位灯，8为定位丢失灯</param>
    public void changeMapState(string _state) {

        // The string must be an integer. int.Parse throws on anything else.
        MainUI.getInstance.changMapState(int.Parse(_state));
    }

    #endregion

    #region LINE

    /// <summary>
    /// 画车道
    /// </summary>
    public void drawPressLine(string _json) {

        LineController.getInstance.drawPressLine(_json);
    }
    /// <summary>
    /// 画虚拟车道
    /// </summary>
    public void drawDisLine(string _json) {


        MainUI.getInstance.drawDisLine(_json);

    }
    /// <summary>
    /// 画点
    /// </summary>
    public void drawWarningPoint(string _json) {

        LineController.getInstance.drawWarningPoint(_json);
    }
    //设置车道属性
    public void setLineState(string _lineCmd) {
        // Forwards to LineController.setLineAttribute, the five-field command, not to
        // LineController.setLineState.
        LineController.getInstance.setLineAttribute(_lineCmd);
    }
    public void setLineTwinkle (string _lineCmd) {
        LineController.getInstance.setLineTwinkle(_lineCmd);
    }
    // 传递UI名称
    public void setVehicleUI (string _uiValue) {
        MainUI.getInstance.setVehicleUI(_uiValue);
    }
    // 传递UI高度
    public void setVehicleUIHeight(float _offset) {
        MainUI.getInstance.setVehicleUIHeight(_offset);
    }

    /// <summary>
    /// 改变数据fps
    /// </summary>
    public void resetFPS(string _fps) {

        // The string must be an integer. It replaces ProjectConstant.mDataFrameCount directly.
        ProjectConstant.mDataFrameCount = int.Parse(_fps);
    }
    public void drawHsjUiLine(string _drawUI) {
        MainUI.getInstance.drawHsjUiLine(_drawUI);
    }
    #endregion

    /// <summary>
    /// Runs on application quit. mBianHao is cleared because its LineSets belonged to the scene
    /// that EnvironmentControl has just destroyed.
    /// </summary>
    private void releaseRes() {

        EnvironmentControl.getInstance.releaseRes();
        VehicleContol.getInstance.releaseRes();
        CameraControl.getInstance.releaseRes();
        InputControl.getInstance.releaseRes();
        MainUI.getInstance.releaseRes();
        LineController.getInstance.releaseRes();


        mBianHao.Clear();

    }
    void OnApplicationQuit() {

        releaseRes();
    }

    /// <summary>
    /// Filled by EnvironmentControl.getBianHaoInfo and keyed by scene object names such as 3-2.
    /// LineController reads and updates these entries.
    /// </summary>
    public Dictionary<string, LineSet> mBianHao = new Dictionary<string, LineSet>();

}
