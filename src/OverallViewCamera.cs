/*
 * Orbits the main camera around a focus point that stays on the ground plane, keeping the camera a
 * fixed distance back along its own forward axis. Touch handlers rotate, pan or zoom by moving the
 * focus point and then re-placing the camera from it. setCameraPos and setCameraRotation start
 * frame-counted interpolations, which update advances and any active input cancels. start must run
 * before update or any touch handler, since it loads the config and creates the focus point. The
 * view switches change where the camera renders and tell MainUI and LineUI about the change.
 */
using UnityEngine;

/** 游戏机器人训练主摄像机控制类
 * 
 * */
public class OverallViewCamera : MHGameObject
{
    /** 数据-摄像机配置 **/
    private DataInfo.ConfigNode mConfigNode;

    /** 数据-触摸配置 **/
    private DataInfo.TouchConfig mTouchConfig;

    /** 摄像机焦点查看物体 **/
    private Transform mCameraFocusPointTran;

    /** 视角切换插值需要  摄像机位置 **/
    private bool mIsPosLerping;
    /** 目标位置 **/
    private Vector3 mTargetPos;
    /** 位置插值计时器  **/
    private int mPosLerpTimeCounter = 0;
    /** 视角切换插值需要  摄像机角度**/
    private bool mIsRotationLerping;
    /** 插值目标角度 **/
    private Vector3 mLerpAngles;
    /** 目标角度 **/
    private Vector3 mTargetAngles;
    /** 角度插值计时器  **/
    private int mRotationLerpTimeCounter = 0;

    /** 2D 投影的渲染纹理 **/
    public RenderTexture mProjectRenderTexture;

	/** 构造函数 */
	public OverallViewCamera() : base()
	{
	}

    /** 在第一次加帧更新前执行 **/
    public void start()
    {
        // 设置摄像机配置数据
        mConfigNode = new DataInfo.ConfigNode(DataControl.getInstance.mJSON_CONFIG);
        // The touch config supplies the rotate, pan and zoom scales and the pitch and distance
        // limits used by every touch handler.
        mTouchConfig = new DataInfo.TouchConfig(DataControl.getInstance.mJSON_TOUCH);

        // 创建焦点位置调试点
        mCameraFocusPointTran = new GameObject("CameraFocusPoint").transform;
        // The focus point shares the camera's parent and rotation, so both work in the same space
        // and begin at the same orbit angle.
        mCameraFocusPointTran.parent = getTransform.parent;
        mCameraFocusPointTran.rotation = getTransform.rotation;
    }

    /** 固定帧数上中帧更新前调用 **/
    public void fixedUpdate()
    {
    }

    /** 帧更新前调用 **/
    public void update()
    {
        // The frame count is reset from ProjectConstant every frame, replacing the value the
        // config supplied.
        mConfigNode.LerpFrameCount = ProjectConstant.mDataFrameCount ;
        // Any input cancels an interpolation in progress, so the user's touch takes over at once.
        if (InputControl.getInstance.isInputting())
        {
            if (mIsPosLerping)
            {
                mPosLerpTimeCounter = 0;
                mIsPosLerping = false;
            }

            if (mIsRotationLerping)
            {
                mRotationLerpTimeCounter = 0;
                mIsRotationLerping = false;
            }
        }
        else
        {
            if (mIsPosLerping)
            {
                if (mPosLerpTimeCounter < mConfigNode.LerpFrameCount)
                {
                    int leftCount = mConfigNode.LerpFrameCount - mPosLerpTimeCounter;
                    // Moving 1/leftCount of the remaining distance lands exactly on the target.
                    // With 4 frames, the factors are 1/4, 1/3, 1/2 and 1, which gives four even
                    // steps.
                    placeCamera(Vector3.Lerp(getTransform.position, mTargetPos, 1.0f / leftCount));
                    ++mPosLerpTimeCounter;
                }
                else
                {
                    // One extra frame, with the counter equal to the count, only clears the flag.
                    mPosLerpTimeCounter = 0;
                    mIsPosLerping = false;
                }
            }

            if (mIsRotationLerping)
            {
                if (mRotationLerpTimeCounter < mConfigNode.LerpFrameCount)
                {
                    int leftCount = mConfigNode.LerpFrameCount - mRotationLerpTimeCounter;
                    // Interpolates the stored mLerpAngles rather than reading eulerAngles back,
                    // because Unity normalizes those to 0–360 and would undo the unwrapped target
                    // from transAngle.
                    mLerpAngles = Vector3.Lerp(mLerpAngles, mTargetAngles, 1.0f / leftCount);
                    rotateCamera(mLerpAngles);
                    ++mRotationLerpTimeCounter;
                }
                else
                {
                    mRotationLerpTimeCounter = 0;
                    mIsRotationLerping = false;
                }
            }
        }
    }

    #region 摄像机放置和旋转
    /** 放置摄像机 **/
    public void setCameraPos( Vector3 _newPos )
    {
        // Requests made while the user is touching are dropped, not queued.
        if (InputControl.getInstance.isInputting())
        {
            return;
        }

        mIsPosLerping = true;
        mTargetPos = _newPos;
        mPosLerpTimeCounter = 0;
    }

    /** 放置摄像机 **/
    public void setCameraRotation( Vector3 _newRotation )
    {
        if (InputControl.getInstance.isInputting())
        {
            return;
        }

        Vector3 oldRotation = getTransform.eulerAngles;
        // Each axis is unwrapped relative to the current angle. For example, current 350 and new
        // 10 differ by 340, so 10 becomes 370 and the turn is +20 rather than -340.
        _newRotation.x = transAngle(_newRotation.x, oldRotation.x);
        _newRotation.y = transAngle(_newRotation.y, oldRotation.y);
        _newRotation.z = transAngle(_newRotation.z, oldRotation.z);

        mIsRotationLerping = true;
        mTargetAngles = _newRotation;
        mRotationLerpTimeCounter = 0;
        mLerpAngles = getTransform.eulerAngles;
    }

    /** 角度转换 **/
    private float transAngle( float _angle, float _currentAngle)
    {
        // C#'s % keeps the sign of the dividend, so -370 becomes -10, not 350.
        _angle %= 360;

        if (Mathf.Abs(_currentAngle - _angle) > 180.0f)
        {
            if (_angle < _currentAngle)
            {
                _angle += 360.0f;
            }
            else if (_currentAngle < _angle)
            {
                _angle -= 360.0f;
            }
        }

        return _angle;
    }

    /** 放置摄像机 **/
    private void placeCamera(Vector3 _newPos)
    {
        getTransform.position = _newPos;
    }

    /** 放置摄像机 **/
    private void rotateCamera(Vector3 _newRotation)
    {
        getTransform.rotation = Quaternion.Euler(_newRotation);
    }
    #endregion 摄像机放置和旋转

    #region 视角切换
    /** 转换全局视角 **/
    public void changeToOverallView()
    {
        Camera camera = gameObject.GetComponent<Camera>();
        camera.enabled = true;
        // Full-screen viewport rendering straight to the screen.
        camera.rect = new Rect(0, 0, 1, 1);
        camera.targetTexture = null;
        MainUI.getInstance.setProjectUI(false);
        LineUI.mIsChangeView = true;
     }

    /** 转换小车视角 **/
    public void changeToVehicleView()
    {
        Camera camera = gameObject.GetComponent<Camera>();
        camera.enabled = true;
        // Rendering goes into mProjectRenderTexture instead of the screen; the viewport rect set
        // by the other view is left unchanged.
        camera.targetTexture = mProjectRenderTexture;
        MainUI.getInstance.setProjectUI(true);
        LineUI.mIsChangeView = false;
    }

    public void changeToThirdView()
    {
        
        Camera camera = gameObject.GetComponent<Camera>();
        // Only disables this camera; the target texture and the UI flags stay as the last view
        // left them.
        camera.enabled = false;
    }
    #endregion 视角切换

    #region 输入控制视角
    /** 单指按下事件 **/
    public void onOneTouchStart(Touch _touch)
    {
        // Each touch start or end re-centres the focus point on the car; placeCameraFocusPoint
        // keeps the current distance and angle, so the camera jumps to follow.
        Vector3 chaPos = VehicleContol.getInstance.mMainCar.getTransform.position;
        placeCameraFocusPoint(chaPos);
    }

    /** 单指抬起事件 **/
    public void onOneTouchEnd()
    {
        Vector3 chaPos = VehicleContol.getInstance.mMainCar.getTransform.position;
        placeCameraFocusPoint(chaPos);
    }

    /** 双指按下事件 **/
    public void onTwoTouchStart(Touch _touch_1, Touch _touch_2)
    {
        Vector3 chaPos = VehicleContol.getInstance.mMainCar.getTransform.position;
        placeCameraFocusPoint(chaPos);
    }

    /** 双指抬起事件 **/
    public void onTwoTouchEnd()
    {
        Vector3 chaPos = VehicleContol.getInstance.mMainCar.getTransform.position;
        placeCameraFocusPoint(chaPos);
    }

    /** 单指摄像机水平移动事件 **/
    public void onOneMoveHorizital(float _delta)
    {
        // Yaw is added to the focus point's angle, and rotateCameraFocusPoint then swings the
        // camera around it.
        float deltaAngle = _delta * mTouchConfig.CameraTouchRotateScaleHorizontal;

        Vector3 rotation = mCameraFocusPointTran.eulerAngles;
        Vector3 newRotation = new Vector3(rotation.x, rotation.y + deltaAngle, rotation.z);
        rotateCameraFocusPoint(newRotation);
    }

    /** 单指摄像机垂直移动事件 **/
    public void onOneMoveVertical(float _delta)
    {
        Vector3 oldRotation = getTransform.eulerAngles;

        // 当摄像机角度已经达到向下的最大值，并且编辑中查看的点是从上往下看 游戏之外时 整体移动摄像机和焦点
        // eulerAngles reads the clamped pitch back with rounding (e.g. 79.99999), so it is compared
        // within 0.01 degrees.
        if(Mathf.Abs(oldRotation.x - mTouchConfig.CameraRotationXMax) <= 0.01f && _delta <= 0)
        {
            float distance = Vector3.Distance(mCameraFocusPointTran.position, getTransform.position);
            // At maximum pitch, a downward drag pans instead of rotating; the pan is scaled by the
            // focus distance, so views from farther away move faster.
            Vector3 vector = getTransform.up * _delta * distance * mTouchConfig.CameraTouchMoveScale;
            Vector3 newPos = mCameraFocusPointTran.position + vector;
            placeCameraFocusPoint(newPos);
        }
        else
        {
            float deltaAngle = _delta * mTouchConfig.CameraTouchRotateScaleVertical;
            // Pitch is clamped to the configured range, and yaw and roll stay unchanged.
            float newActualAngle = Mathf.Clamp(oldRotation.x + deltaAngle, mTouchConfig.CameraRotationXMin, mTouchConfig.CameraRotationXMax);
            Vector3 newRotation = new Vector3(newActualAngle, oldRotation.y, oldRotation.z);
            rotateCameraFocusPoint(newRotation);
        }
    }

    /** 双指移动事件 **/
    public void onTwoTouchMove(Vector2 _delta)
    {
        float distance = Vector3.Distance(mCameraFocusPointTran.position, getTransform.position);
        // Right and up are flattened onto the ground plane and renormalized, so a pan never
        // changes the focus height.
        Vector3 tempRight = new Vector3(getTransform.right.x, 0, getTransform.right.z).normalized;
        Vector3 tempUp = new Vector3(getTransform.up.x, 0, getTransform.up.z).normalized;
        // For example, distance 20, scale 0.01 and delta (5,0) pan the focus 1 unit to the right.
        Vector3 vector = (tempRight * _delta.x + tempUp * _delta.y) * distance * mTouchConfig.CameraTouchMoveScale;
        Vector3 newPos = mCameraFocusPointTran.position + vector;
        placeCameraFocusPoint(newPos);
    }

    /** 双指缩放事件 **/
    public void onTwoTouchScale(float _delta)
    {
        // 车跟随点与摄像机的距离
        float distanceTemp = Vector3.Distance(mCameraFocusPointTran.position, getTransform.position);
        // The zoom step is proportional to the current distance, so it feels the same near and
        // far.
        Vector3 vector = getTransform.forward * _delta * distanceTemp * mTouchConfig.CameraTouchScaleValue; 
        Vector3 newPos = getTransform.position + vector;

        // 判断摄像机穿越地平面，并判断摄像机焦点和摄像机高度差范围
        Vector3 taggartToCamera = mCameraFocusPointTran.position - newPos;
        float sqrDistance = taggartToCamera.sqrMagnitude;
        // The new position is accepted only while the focus stays in front of the camera and the
        // squared distance is within the configured squared bounds; otherwise the camera does not
        // move.
        bool isInFront = Vector3.Dot(taggartToCamera, getTransform.forward) > 0;
        if (isInFront && sqrDistance >= mTouchConfig.ViewToGroundSqrDistanceMin && sqrDistance <= mTouchConfig.ViewToGroundSqrDistanceMax)
        {
            placeCamera(newPos);
        }
    }

    /** 放置摄像机查看点 **/
    public void placeCameraFocusPoint(Vector3 _newPos)
    {
        // 防止车穿越地面，摄像机焦点始终留在地平面
        _newPos.y = 0;

        // 车跟随点不能超出地图边界
        if (isBeyondRestrictedArea(_newPos))
        {
            // A point off the ground is ignored completely, leaving both the focus point and the
            // camera where they were.
            return;
        }

        // 车跟随点与摄像机的距离
        float distance = Vector3.Distance(mCameraFocusPointTran.position, getTransform.position);
        mCameraFocusPointTran.position = _newPos;

        // 调试点位置重置后 调整摄像机位置
        Quaternion tempRotation = getTransform.rotation;
        // For example, distance 10 with identity rotation places the camera at the focus plus
        // (0,0,-10).
        Vector3 newCameraPos = mCameraFocusPointTran.position + tempRotation * new Vector3(0, 0, -distance);
        placeCamera(newCameraPos);
    }

    /** 重置调试点角度 **/
    private void rotateCameraFocusPoint(Vector3 _newRotation)
    {
        // The distance is taken before rotating, so the rotation keeps the same orbit radius.
        float distance = Vector3.Distance(mCameraFocusPointTran.position, getTransform.position);
        // The focus point and the camera get the same Euler angles, so the camera stays aligned
        // behind the focus.
        mCameraFocusPointTran.rotation = Quaternion.Euler(_newRotation);
        rotateCamera(_newRotation);

        // 调试点角度重置后 调整摄像机位置
        Quaternion tempRotation = getTransform.rotation;
        Vector3 newCameraPos = mCameraFocusPointTran.position + tempRotation * new Vector3(0, 0, -distance);
        placeCamera(newCameraPos);
    }

    /** 屏蔽地图外位置 **/
    private bool isBeyondRestrictedArea(Vector3 _newWorldPos)
    {
        bool result = true;

        // 射线检测，顶部，提升地面的判定范围
        RaycastHit hit;
        // The ray starts at the point itself (y already 0) and searches 10 units down, hitting
        // only colliders on the ground layer; no hit means the point is outside the map.
        bool raytest = Physics.Raycast(_newWorldPos, Vector3.down, out hit, 10.0f, 1 << LayerMask.NameToLayer(ProjectConstant.mGROUND_LAYERNAME));
        result = !raytest;

        return result;
    }
    #endregion 输入控制视角

    /** 释放资源 **/
    public void releaseRes()
    {
    }
}
