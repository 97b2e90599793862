/*
 * Turns raw touches into camera gestures for the overall view, and forwards every gesture to
 * CameraControl.mOverallViewCamera. update is called each frame by RobotTrainerControl, and only
 * while this component is enabled, which happens in the overall view. start must run first because
 * update reads the thresholds from mTouchConfig. The mIsOneTouched and mIsTwoTouched flags track
 * which gesture is active. Moving from one finger to two, or back, ends the old gesture before the
 * new one starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputControl : MHGameObject {

    static InputControl mInstance;
    static readonly object mLock = new object();

    /// <summary>
    /// 是否按下
    /// </summary>
    [HideInInspector]
    public bool mIsOneTouched = false;
    /// <summary>
    /// 上一次单点
    /// </summary>
    Touch mLastOneTouch;

    /// <summary>
    /// 是否按下
    /// </summary>
    [HideInInspector]
    public bool mIsTwoTouched = false;
    /// <summary>
    /// 上一次双点
    /// </summary>
    Touch mLastTwoTouch_1;
    Touch mLastTwoTouch_2;

    //UI点击标记
    bool mIsLastOnUI = false;

    /// <summary>
    /// 配置文件
    /// </summary>
    DataInfo.ConfigNode mConfigNode;
    DataInfo.TouchConfig mTouchConfig;

    void Awake() {

        mInstance = this;
        gameObject.name = "InputControl";
    }
    public static InputControl getInstance {

        get {

            if (null == mInstance) {

                lock (mLock) {

                    mInstance = MHWidget.addChild<InputControl>(RobotTrainerControl.getInstance.getGameObject);
                }
            }
            return mInstance;
        }
    }
    public void start() {

        mConfigNode = new DataInfo.ConfigNode(DataControl.getInstance.mJSON_CONFIG);
        mTouchConfig = new DataInfo.TouchConfig(DataControl.getInstance.mJSON_TOUCH);
    }
    public void fixedUpdate() {
    }
    public void update() {

      
        #region Common

        //UI触摸优先级高
        if (Input.touchCount > 0) {

            // Only the first touch is tested against the EventSystem. While it is over UI, the
            // whole frame is skipped.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {

                mIsLastOnUI = true;
                return;
            }
        }

        if (mIsLastOnUI) {

            mIsLastOnUI = false;
            return;
        }

        #endregion

        //单指
        if (Input.touchCount == 1) {

            if (mIsTwoTouched) {
                onTwoTouchEnd();
            }

            Touch _temp = Input.touches[0];

            // mLastOneTouch is replaced every frame, so the deltas are per frame. A slow drag that
            // stays under OneMoveMinDistance in each frame moves nothing. Example: x goes from 100
            // to 112 with a threshold of 10, so onOneMoveHorizital receives 12.
            if (mIsOneTouched) {

                //通过移动方向判断是什么方向的移动
                float _horizital = _temp.position.x - mLastOneTouch.position.x;
                float _vertical = _temp.position.y - mLastOneTouch.position.y;

                if (Mathf.Abs(_horizital) > mTouchConfig.OneMoveMinDistance) {

                    onOneMoveHorizital(_horizital);
                }
                if (Mathf.Abs(_vertical) > mTouchConfig.OneMoveMinDistance) {

                    onOneMoveVertical(_vertical);
                }
            }
            else {

                onOneTouchStart(_temp);
            }

            mLastOneTouch = _temp;
        }
        //双指
        else if (Input.touchCount == 2) {

            if (mIsOneTouched) {
                onOneTouchEnd();
            }

            Touch _temp_1 = Input.touches[0];
            Touch _temp_2 = Input.touches[1];

            // Example: fingers move from (0,0) and (100,0) to (10,0) and (130,0). The midpoint
            // goes from 50 to 70, an offset of 20. The distance goes from 100 to 120, so the scale
            // is +20, and spreading the fingers gives a positive value.
            if (mIsTwoTouched) {
                //定义当前的中点,及两点之间距离值
                Vector2 _cur_point_1 = _temp_1.position;
                Vector2 _cur_point_2 = _temp_2.position;
                Vector2 _cur_point_middle = (_cur_point_1 + _cur_point_2) / 2;
                float _cur_distance = Vector2.Distance(_cur_point_1, _cur_point_2);

                //定义上一次的中点，及两点之间距离值
                Vector2 _last_point_1 = mLastTwoTouch_1.position;
                Vector2 _last_point_2 = mLastTwoTouch_2.position;
                Vector2 _last_point_middle = (_last_point_1 + _last_point_2) / 2;
                float _last_distance = Vector2.Distance(_last_point_1, _last_point_2);

                //位移判断且进行位移
                float _offset = Vector2.Distance(_cur_point_middle, _last_point_middle);
                if (_offset > mTouchConfig.TwoMoveMinDistance) {

                    onTwoTouchMove(_cur_point_middle - _last_point_middle);
                }

                //缩放判断进行缩放
                float _scale = _cur_distance - _last_distance;
                if (Mathf.Abs(_scale) > mTouchConfig.TwoScaleMinDistance) {

                    onTwoTouchScale(_scale);
                }
            }
            else {

                onTwoTouchStart(_temp_1, _temp_2);
            }

            mLastTwoTouch_1 = _temp_1;
            mLastTwoTouch_2 = _temp_2;
        }
        else {

            if (mIsOneTouched) {
                onOneTouchEnd();
            }
            if (mIsTwoTouched) {
                onTwoTouchEnd();
            }
        }
    }

    /// <summary>
    /// 接收触摸事件
    /// </summary>
    public bool isInputting() {

        return mIsOneTouched || mIsTwoTouched;
    }

    void onOneTouchStart(Touch _touch) {

        mIsOneTouched = true;
        CameraControl.getInstance.mOverallViewCamera.onOneTouchStart(_touch);
    }
    void onOneTouchEnd() {

        mIsOneTouched = false;
        CameraControl.getInstance.mOverallViewCamera.onOneTouchEnd();
    }
    void onOneMoveHorizital(float _delta) {

        CameraControl.getInstance.mOverallViewCamera.onOneMoveHorizital(_delta);
    }
    void onOneMoveVertical(float _delta) {

        CameraControl.getInstance.mOverallViewCamera.onOneMoveVertical(_delta);
    }
    void onTwoTouchStart(Touch _touch_1, Touch _touch_2) {

        mIsTwoTouched = true;
        CameraControl.getInstance.mOverallViewCamera.onTwoTouchStart(_touch_1, _touch_2);
    }
    void onTwoTouchEnd() {

        mIsTwoTouched = false;
        CameraControl.getInstance.mOverallViewCamera.onTwoTouchEnd();
    }
    void onTwoTouchMove(Vector2 _delta) {

        CameraControl.getInstance.mOverallViewCamera.onTwoTouchMove(_delta);
    }
    void onTwoTouchScale(float _delta) {

        CameraControl.getInstance.mOverallViewCamera.onTwoTouchScale(_delta);
    }
    public void releaseRes() {

    }
}
