/*
 * Root UI controller that registers itself as the static instance on Awake and builds its child
 * UIs from prefabs. The vehicle UI is built first, since it supplies the LineUI and RectTransform
 * and is the parent of the project, small-window, mask and map UIs. Start picks the debug UI state
 * from the config, and the frame hooks forward to the vehicle, line and map UIs. The remaining
 * public methods pass platform commands to the matching child, and releaseRes drops the static
 * reference and releases the vehicle, map and line UIs.
 */
using System.Dynamic;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MHGameObject
{
    private static MainUI mMainUI;

    /// <summary>
    /// Assigned from the inspector before Awake; it becomes the vehicle canvas's world camera and
    /// is used by LineUI.GetUIVector2.
    /// </summary>
    public Camera mUICamera;

    /// <summary>
    /// 主UI得到的rectTransform
    /// </summary>
    [HideInInspector]
    public RectTransform mRectTransform;
    /// <summary>
    /// 主车UI
    /// </summary>
    [HideInInspector]
    public MainVehicleUI mMainVehicleUI;
    /// <summary>
    /// 调试UI
    /// </summary>
    private RTDebugUI mRTDebugUI;
    /// <summary>
    /// 地图系统UI
    /// </summary>
    private MapUI mMapUI;

    /// <summary>
    /// 遮罩UI层
    /// </summary>
    private MaskUI mMaskUI;

    /// <summary>
    /// 工程UI
    /// </summary>
    [HideInInspector]
    public ProjectUI mProjectUI;

    /// <summary>
    /// 小窗口UI放置信息和相机
    /// </summary>
    private SmallUI mSmallUI;

    /// <summary>
    /// 连线组件
    /// </summary>
    [HideInInspector]
    public LineUI mLineUI;
    /// <summary>
    /// 初始化订阅资源
    /// </summary>
    void Awake()
    {
        mMainUI = this;
        getGameObject.name = "MainUI";
        // Must come first: the next three loaders parent their prefabs under mMainVehicleUI's
        // object and would throw on null.
        showMainVehicleUI();
        loadProjectUI();
        loadSmallUI();
        loadMaskUI();
    }

    /// <summary>
    /// 获取类对象
    /// </summary>
    public static MainUI getInstance
    {
        get
        {
            return mMainUI;
        }
    }

    private void Start()
    {
        // The debug UI is shown when the config sets IsDebug, else closed. closeDebugUI does nothing until
        // showDebugUI has created it.
        DataInfo.ConfigNode configNode = new DataInfo.ConfigNode(DataControl.getInstance.mJSON_CONFIG);
        if (configNode.IsDebug)
        {
            showDebugUI();
            return;
        }
        closeDebugUI();
    }

    /// <summary>
    /// Relies on Awake having created the vehicle UI.
    /// </summary>
    private void FixedUpdate()
    {
        mMainVehicleUI.fixedUpdate();

    }
    private void Update()
    {
        mMainVehicleUI.update();
        mLineUI.update();
        // The map is made only by showMipMapUI, so it may still be null here.
        if (null != mMapUI)
            mMapUI.update();
    }

    #region 小车UI系统 - 相关调用方法
    /// <summary>
    /// 显示小车UI系统
    /// </summary>
    public void showMainVehicleUI()
    {
        // Created once; later calls only reactivate it and run start again.
        if (null == mMainVehicleUI)
        {
            mMainVehicleUI = MHWidget.addChildWithPrefab(getGameObject, MHWidget.Instantiate("UI/MainVehicleUI")).GetComponent<MainVehicleUI>();
            mMainVehicleUI.getGameObject.name = "MainVehicleUI";
            Canvas canvas = mMainVehicleUI.getGameObject.GetComponent<Canvas>();
            canvas.worldCamera = mUICamera;
        }

        mMainVehicleUI.getGameObject.SetActive(true);
        mMainVehicleUI.start();
        // LineUI is not instantiated separately; it must sit on the vehicle UI prefab, since
        // Update calls it every frame.
        mLineUI = mMainVehicleUI.gameObject.GetComponent<LineUI>();
        //调准所有连线物体的层级深度
        mLineUI.start();
        mRectTransform = mMainVehicleUI.gameObject.GetComponent<RectTransform>();


    }

    /// <summary>
    /// 关闭小车UI系统
    /// </summary>
    public void closeMainVehicleUI()
    {
        if (null == mMainVehicleUI)
        {
            return;
        }

        mMainVehicleUI.getGameObject.SetActive(false);
    }
    #endregion

    #region 调试UI - 相关调用方法
    /// <summary>
	/// 显示debug界面
	/// </summary>
	public void showDebugUI()
    {
        if (null == mRTDebugUI)
        {
            mRTDebugUI = MHWidget.addChildWithPrefab(getGameObject, MHWidget.Instantiate("UI/RTDebugUI")).GetComponent<RTDebugUI>();
            mRTDebugUI.getGameObject.name = "RTDebugUI";
        }

        mRTDebugUI.getGameObject.SetActive(true);
        mRTDebugUI.start();
    }

    /// <summary>
    /// 关闭debug界面
    /// </summary>
    public void closeDebugUI()
    {
        if (null == mRTDebugUI)
        {
            return;
        }

        mRTDebugUI.getGameObject.SetActive(false);
    }
    #endregion

    #region 地图UI - 相关调用方法
    public void showMipMapUI()
    {
        if (null == mMapUI)
        {
            // Made lazily under the vehicle UI; changMapState and changeMapView do nothing until
            // this has run.
            mMapUI = MHWidget.addChildWithPrefab(mMainVehicleUI.gameObject, MHWidget.Instantiate("UI/MapUI")).GetComponent<MapUI>();
            mMapUI.getGameObject.name = "MapUI";
        }

        mMapUI.getGameObject.SetActive(true);
        mMapUI.start();
    }

    public void changMapState(int _state)
    {
        if (null == mMapUI)
        {
            return;
        }
        mMapUI.changeMapState(_state);
    }

    public void changeMapView()
    {
        if (null == mMapUI)
        {
            return;
        }
        mMapUI.changeMapView();
    }
    #endregion
    #region 公共接口调用

    /// <summary>
    /// 传给地图系统要显示资源类型
    /// </summary>
    /// <param name="_mesh"></param>
    /// <param name="_data"></param>
    public void initMap(MeshRenderer _mesh, DataInfo.RobotNode _data)
    {
        // No null check here, so showMipMapUI must have run before initMap.
        mMapUI.initMap(_mesh, _data);
    }
    
    /// <summary>
    /// 加载工程UI
    /// </summary>
    public void loadProjectUI()
    {
        if (null == mProjectUI)
        {
            // The project, small-window and mask UIs follow the same once-only pattern, each
            // parented under the vehicle UI.
            mProjectUI = MHWidget.addChildWithPrefab(mMainVehicleUI.gameObject, MHWidget.Instantiate("UI/ProjectUI")).GetComponent<ProjectUI>();
            mProjectUI.getGameObject.name = "ProjectUI";
        }

        mProjectUI.start();
    }

    public void setProjectUI(bool _state)
    {
        mProjectUI.setProjectState(_state);
    }
    //小窗口UI系统
    public void loadSmallUI()
    {
        if (null == mSmallUI)
        {
            mSmallUI = MHWidget.addChildWithPrefab(mMainVehicleUI.gameObject, MHWidget.Instantiate("UI/SmallUI")).GetComponent<SmallUI>();
            mSmallUI.name = "SmallUI";
        }

        mSmallUI.start();
    }

    public void setSmallUI(string _smallInfo, GameObject[] _smallCamera)
    {
        mSmallUI.setSmallCamera(_smallInfo, _smallCamera);
    }
    //加载遮罩系统
    public void loadMaskUI()
    {
        if (null == mMaskUI)
        {
            mMaskUI = MHWidget.addChildWithPrefab(mMainVehicleUI.gameObject, MHWidget.Instantiate("UI/MaskUI")).GetComponent<MaskUI>();
            mMaskUI.getGameObject.name = "MaskUI";
        }
        mMaskUI.getGameObject.SetActive(true);
        mMaskUI.start();
    }
    public void setMask(bool _mask)
    {
        mMaskUI.setMask(_mask);
    }

    //移动小车UI
    public void setVehicleUI(string _uiValue)
    {
        mMainVehicleUI.setVehicleUI(_uiValue);
    }

    public void setVehicleUIHeight(float _offset)
    {
        mMainVehicleUI.setVehicleUIHeight(_offset);
    }
    /// <summary>
    /// 绘制开发的屏幕线
    /// </summary>
    /// <param name="_drawline"></param>
    public void drawDisLine(string _drawline)
    {
        mLineUI.drawDisLine(_drawline);
    }
    /// <summary>
    /// 绘制UI屏幕线
    /// </summary>
    /// <param name="_drawUI"></param>
    public void drawHsjUiLine(string _drawUI)
    {
        mLineUI.drawHsjUiLine(_drawUI);
    }
    #endregion

    void OnApplicationQuit()
    {
        
    }

    /// <summary>
    /// 释放资源
    /// </summary>
    public void releaseRes()
    {
        // The static reference is cleared first, so getInstance returns null while the children
        // are released.
        mMainUI = null;

        if (null != mMainVehicleUI)
        {
            mMainVehicleUI.releaseRes();
            mMainVehicleUI = null;
        }

        if (null != mMapUI)
        {
            mMapUI.releaseRes();
            mMapUI = null;
        }

        if (null != mLineUI)
        {
            mLineUI.releaseRes();
            mLineUI = null;
        }
    }

}
