/*
 * Holds two scene transforms, a shadow camera and a projector, that CameraControl moves. The
 * camera shifts by relative deltas, while the projector is set to an absolute position a fixed
 * height above the vehicle. The start, update and release methods have empty bodies.
 */
using UnityEngine;

/** 游戏小车影子摄像机控制类
 * 
 * */
public class VehicleShadowCamera : MHGameObject
{
    /***************************************************************/
    /** 以下是空间物体                                            **/
    /***************************************************************/
    /** 摄像机 **/
    public Transform mCamera;

    /** 投影机 **/
    public Transform mProjector;
    /// <summary>
    /// For example, a vehicle at (2,0,5) puts the projector at (2,10,5).
    /// </summary>
    const float mPROJECTOR_HEIGHT = 10.0f;
    /***************************************************************/
    /** 以上是空间物体                                            **/
    /***************************************************************/

    /** 构造函数 */
	public VehicleShadowCamera() : base()
	{
	}

    /** 在第一次加帧更新前执行 **/
    public void start()
    {
    }

    /** 固定帧数上中帧更新前调用 **/
    public void fixedUpdate()
    {
    }

    /** 帧更新前调用 **/
    public void update()
    {
    }

    /** 移动影子摄像机
     * @param _delta 位移数据
     * */
    public void moveCamera(Vector3 _delta)
    {
        // Deltas add up across calls, so the camera's position is the sum of every move applied so
        // far.
        mCamera.position += _delta;
    }

    /** 移动投影机
     * @param _vehiclePos 车的位置
     * */
    public void setProjectorPos(Vector3 _vehiclePos)
    {
        mProjector.position = _vehiclePos + new Vector3(0, mPROJECTOR_HEIGHT, 0);
    }

    /** 释放资源 **/
    public void releaseRes()
    {
    }
}
