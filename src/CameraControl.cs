/*
 * Groups the overall-view, vehicle-shadow and map cameras under one scene singleton and forwards
 * start, per-frame update, placement and view-switch calls to them. The instance is created on
 * first access as a child of RobotTrainerControl's game object, and Awake then records it and
 * renames it. Most forwarding methods skip a camera that is unassigned or destroyed.
 */
using UnityEngine;

/** 游戏机器人训练主摄像机控制类
 * 
 * */
public class CameraControl : MHGameObject
{
    /** 单例 **/
    private static CameraControl mInstance;
    private static System.Object mLock = new System.Object();

    /** 全局视角摄像机 **/
    public OverallViewCamera mOverallViewCamera;

    /** 小车视角摄像机 **/
    public VehicleShadowCamera mVehicleShadowCamera;

    /** 地图摄像机**/
    public MapCamera mMapCamera;

	/** 构造函数 */
	public CameraControl() : base()
	{
	}

    /** 加载后执行 **/
    private void Awake()
    {
        // Awake stores the component, so a CameraControl placed in the scene also becomes the
        // instance; the last one awakened wins.
        mInstance = this;

        gameObject.name = "CameraControl";
    }

    public static CameraControl getInstance
    {
        get
        {
            if( mInstance == null )
            {
                lock( mLock )
                {
                     // First access creates the component under RobotTrainerControl's game object.
                     mInstance = MHWidget.addChild<CameraControl>(RobotTrainerControl.getInstance.getGameObject);
                }
            }
            return mInstance;
        }
    }

    /** 在第一次加帧更新前执行 **/
    public void start()
    {
        if(mOverallViewCamera != null)
        {
            mOverallViewCamera.start();
        }

        if(mVehicleShadowCamera != null)
        {
            mVehicleShadowCamera.start();
        }

        if (mMapCamera != null)
        {
            mMapCamera.start();
       }
    }

    /** 固定帧数上中帧更新前调用 **/
    public void fixedUpdate()
    {
    }

    /** 帧更新前调用 **/
    public void update()
    {
        // Only the overall camera is ticked each frame, and only while its object is active; the
        // shadow and map cameras have no per-frame call here.
        if(mOverallViewCamera != null && mOverallViewCamera.gameObject.activeSelf)
        {
            mOverallViewCamera.update();
        }
    }

    /** 放置摄像机 **/
    public void setCarCameraPos(Vector3 _newPos)
    {
        if(mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.setCameraPos(_newPos);
    }

    /** 放置摄像机 **/
    public void setCarCameraRotation(Vector3 _newRotation)
    {
        if(mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.setCameraRotation(_newRotation);
    }

    /** 移动影子摄像机 **/
    public void moveShadowCamera( Vector3 _delta )
    {
        // Unity's bool conversion is false both for an unassigned field and for a destroyed
        // object.
        if(mVehicleShadowCamera)
        {
            mVehicleShadowCamera.moveCamera(_delta);
        }
    }

    /** 设置投影机位置 **/
    public void setProjectorPos( Vector3 _vehiclePos )
    {
        if(mVehicleShadowCamera)
        {
            mVehicleShadowCamera.setProjectorPos(_vehiclePos);
        }
    }

    /** 转换全局视角 **/
    public void changeToOverallView()
    {
        if(mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.changeToOverallView();
    }

    /** 转换小车视角 **/
    public void changeToVehicleView()
    {
        if(mOverallViewCamera == null)
        {
            return;
        }

        mOverallViewCamera.changeToVehicleView();
    }

    public void changeToThirdCamera()
    {
        mOverallViewCamera.changeToThirdView();
        
    }

    public void setMapCamera()
    {
        mMapCamera.setMapCamera();
    }

    /** 释放资源 **/
    public void releaseRes()
    {
    }
}
