/*
 * Receives string commands from the host platform and passes them on to the controller singletons.
 * Vector commands arrive as "x,y,z" text and are parsed here with the invariant culture before
 * being passed to VehicleContol or CameraControl. Most other commands go to RobotTrainerControl
 * unchanged. checkInitCompleted replies to the host through UnityCallPlatform only once
 * GameController reports initialisation done.
 */
using System;
using UnityEngine;
using System.Globalization;

public class PlatformCallReceiver : MHGameObject
{
    /// <summary>
    /// 数组分割的符号
    /// </summary>
    private const char mSPLIT_SIGN = ',';
    public PlatformCallReceiver()
    {

    }

    /// <summary>
    /// 检测unity是否资源初始化加载
    /// </summary>
    public void checkInitCompleted()
    {
        // When initialisation is not finished nothing is sent at all, so the host has to ask again
        // later.
        if (GameController.getInstance.mIsInitCompleted)
        {
            UnityCallPlatform.getInstance().setInitUnityCompleted();
        }
    }

    public void setEnvironment(string _environmentID)
    {
        // The environment ID goes straight to EnvironmentControl with no checks here.
        EnvironmentControl.getInstance.loadRobotObj(_environmentID);

    }

    /// <summary>
    /// 平台传参 设置小车位置
    /// </summary>
    /// <param name="_posStr">副平台传过来的发送数据</param>
    public void setCarPos(string _posStr)
    {
        // Invariant culture keeps '.' as the decimal sign on any device locale: "1.5,0,-2" becomes
        // (1.5, 0, -2).
        string[] posStrArray = _posStr.Split(mSPLIT_SIGN);
        // Fewer than three fields are ignored without notice; extra fields are dropped; a
        // non-numeric field makes float.Parse throw.
        if (posStrArray.Length >= 3)
        {
            Vector3 posVector3 = new Vector3(float.Parse(posStrArray[0], CultureInfo.InvariantCulture), float.Parse(posStrArray[1], CultureInfo.InvariantCulture), float.Parse(posStrArray[2], CultureInfo.InvariantCulture));
            VehicleContol.getInstance.setCarPos(posVector3);
        }
    }

    /// <summary>
    /// 平台传参 设置小车角度
    /// </summary>
    /// <param name="_rotationStr"></param>
    public void setCarRotation(string _rotationStr)
    {
        // Same "x,y,z" rules as setCarPos, read as rotation angles.
        string[] rotationStrArray = _rotationStr.Split(mSPLIT_SIGN);
        if (rotationStrArray.Length >= 3)
        {
            Vector3 rotationVector3 = new Vector3(float.Parse(rotationStrArray[0], CultureInfo.InvariantCulture), float.Parse(rotationStrArray[1], CultureInfo.InvariantCulture), float.Parse(rotationStrArray[2], CultureInfo.InvariantCulture));
            VehicleContol.getInstance.setCarRotation(rotationVector3);
        }
    }

    /// <summary>
    /// 平台传参 设置小车CamereSimpleFollow
    /// </summary>
    /// <param name="_posStr"></param>
    public void setCarCameraPos(string _posStr)
    {
        // Same parsing as setCarPos, but the vector goes to the follow camera through
        // CameraControl.
        string[] posStrArray = _posStr.Split(mSPLIT_SIGN);
        if (posStrArray.Length >= 3)
        {
            Vector3 posVector3 = new Vector3(float.Parse(posStrArray[0], CultureInfo.InvariantCulture), float.Parse(posStrArray[1], CultureInfo.InvariantCulture), float.Parse(posStrArray[2], CultureInfo.InvariantCulture));
            CameraControl.getInstance.setCarCameraPos(posVector3);
        }
    }

    /// <summary>
    /// 平台传参 设置小CamereSimpleFollow角度
    /// </summary>
    /// <param name="_rotationStr"></param>
    public void setCarCameraRotation(string _rotationStr)
    {
        string[] rotationStrArray = _rotationStr.Split(mSPLIT_SIGN);
        if (rotationStrArray.Length >= 3)
        {
            Vector3 rotationVector3 = new Vector3(float.Parse(rotationStrArray[0], CultureInfo.InvariantCulture), float.Parse(rotationStrArray[1], CultureInfo.InvariantCulture), float.Parse(rotationStrArray[2], CultureInfo.InvariantCulture));
            CameraControl.getInstance.setCarCameraRotation(rotationVector3);
        }
    }

    public void setWheelRotate(string _wheelRotate)
    {
        // Passed on unparsed; the wheel text is read by VehicleContol.
        VehicleContol.getInstance.setWheelRotate(_wheelRotate);
    }
    /// <summary>
    /// 第一人称平台调用
    /// </summary>
    public void changeToVehicleView()
    {
        RobotTrainerControl.getInstance.changeToVehicleView();
    }
    /// <summary>
    /// 第三人称平台全景图调用
    /// </summary>
    public void changeToOverallView()
    {
        RobotTrainerControl.getInstance.changeToOverallView();
    }
    /// <summary>
    /// 第三人称平台跟随图调用
    /// </summary>
    public void changeToThirdView(string _cameraThird)
    {
        RobotTrainerControl.getInstance.changeToThirdView(_cameraThird);
    }
    /// <summary>
    /// 平台小相机镜头控制调用
    /// </summary>
    public void changeToSamllView(string _cameraSmall)
    {        
        VehicleContol.getInstance.setSmallCamera(_cameraSmall);
    }
    /// <summary>
    /// 平台切换地图大小调用
    /// </summary>
    public void changeMapView()
    {
        RobotTrainerControl.getInstance.changeMapView();
    }
    /// <summary>
    /// 平台切换地图可视度调用
    /// </summary>
    public void changeMapState(string _state)
    {
        // Passed on as text; MainUI.changMapState takes an int, so the conversion happens before
        // it is reached.
        RobotTrainerControl.getInstance.changeMapState(_state);
    }
    /// <summary>
    /// 平台画按压线
    /// </summary>
    /// <param name="_json"></param>
    public void drawPressLine(string _json)
    {
        RobotTrainerControl.getInstance.drawPressLine(_json);
    }
    /// <summary>
    /// 平台画距离线
    /// </summary>
    /// <param name="_json"></param>
    public void drawDisLine(string _json)
    {
        RobotTrainerControl.getInstance.drawDisLine(_json);
    }
    /// <summary>
    /// 平台画预警区域
    /// </summary>
    /// <param name="_json"></param>
    public void drawWarningPoint(string _json)
    {
        RobotTrainerControl.getInstance.drawWarningPoint(_json);
    }
    /// <summary>
    /// 画线显现界面控制
    /// </summary>
    /// <param name="_lineCmd"></param>
    public void setLineState(string _lineCmd)
    {
        RobotTrainerControl.getInstance.setLineState(_lineCmd);
    }
    public void setLineTwinkle(string _lineCmd)
    {
        RobotTrainerControl.getInstance.setLineTwinkle(_lineCmd);
    }
    //***********************---**********************----******************
    /// <summary>
    /// unity平台数据
    /// </summary>
    /// <param name="_uiValue"></param>
    public void setVehicleUI(string _uiValue)
    {
        RobotTrainerControl.getInstance.setVehicleUI(_uiValue);
    }
    /// <summary>
    /// 相对移动位置
    /// </summary>
    /// <param name="_offset"></param>
    public void setVehicleUIHeight(string _offset)
    {
        // Unlike its neighbours, this command is parsed to a float here; text that is not a number
        // makes float.Parse throw.
        RobotTrainerControl.getInstance.setVehicleUIHeight(float.Parse(_offset, CultureInfo.InvariantCulture));
    }
    //新增FPS值
    public void resetFPS(string _fps)
    {
        RobotTrainerControl.getInstance.resetFPS(_fps);
    }
    /// <summary>
    /// 解析显示/关闭UI线条
    /// </summary>
    /// <param name="_drawUI"></param>
    public void drawHsjUiLine(string _drawUI)
    {
        RobotTrainerControl.getInstance.drawHsjUiLine(_drawUI);
    }


}
