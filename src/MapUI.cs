/*
 * Minimap panel with a frame that animates between a small corner box and full screen height, plus
 * a fading CanvasGroup. initMap stores the terrain and robot data and places the frame at its
 * small size, using the screen ratio that start computes, so start must run first. changeMapView
 * flips the mode and restarts a 12-step animation that update plays one step per frame.
 * changeMapState sets a target alpha that update eases toward. Sizes are worked against a
 * reference height of 1080.
 */
using System;
using System.Runtime.Remoting.Messaging;
using Models;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MapUI : MHGameObject
{
    /// <summary>
    /// 地图透明度组件
    /// </summary>
    public CanvasGroup mMapCanvasGroup;
    /// <summary>
    /// 地图位图
    /// </summary>
    public RectTransform mMapImage;
    /// <summary>
    /// 框
    /// </summary>
    public RectTransform mMapBianKuang;
    /// <summary>
    /// 箭头
    /// </summary>
    public RectTransform mMapIcon;
    /// <summary>
    /// 动画帧数
    /// </summary>
    private const float mDYRATION_TIMER = 12.0f;
    /// <summary>
    /// 起始高度
    /// </summary>
    private const float mHEIGHT_POS_PRECENT = 0.375f;
    /// <summary>
    /// 起始宽度
    /// </summary>
    private const float mWIDTY_POS_PRECENT = 0.25f;
    /// <summary>
    /// 图片和地面模型的比
    /// </summary>
    private const float mASPECT_RATIO = 0.5f;
    /// <summary>
    /// mAlpha速度
    /// </summary>
    private const float mStateSpeed = 5;
    /// <summary>
    /// 屏幕比
    /// </summary>
    private float mScreenRatio;

    /// <summary>
    /// 动画速率
    /// </summary>
    private float mDurationRate;
    
    /// <summary>
    /// 是否是切换到大地图
    /// </summary>
    private bool mIsMapUIScale;

    /// <summary>
    /// Makes the first update after each view change reset the image or icon position once.
    /// </summary>
    private bool mIsOnce;

    /// <summary>
    /// 环境地面模型
    /// </summary>
    private MeshRenderer mEnvironmentTerrain;

    private DataInfo.RobotNode mRobotNode;
    
    public void start()
    {
        // Width over height; a 1920×1080 screen gives about 1.778.
        mScreenRatio = (float)Screen.width / Screen.height;
        getTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(0f , 0f);
    }

    public void fixedUpdate()
    {

    }

    private float mAlpha = 1f;
    public void update()
    {
        if (mIsMapUIScale)
        {
            if (mIsOnce)
            {
                mMapImage.anchoredPosition = Vector2.zero;
                // Sets the image to height 1080 and keeps the sprite's aspect: bounds of 20×10
                // give (1080/1000)×2000 = 2160 wide.
                mMapImage.sizeDelta=new Vector2((1080 / (mMapImage.gameObject.GetComponent<Image>().sprite.bounds.size.y * 100)) * mMapImage.gameObject.GetComponent<Image>().sprite.bounds.size.x * 100, 1080);
                mIsOnce = false;
            }
            if (mDurationRate > 0)
            {
                // The lerp factor is 1/mDurationRate, so with 12 steps it goes 1/12, 1/11 … 1/1
                // and lands exactly on the target on the twelfth frame; at ratio 16/9 the full
                // size is 1920×1080 at (-960, -540).
                mMapBianKuang.anchoredPosition3D = Vector3.Lerp(mMapBianKuang.anchoredPosition3D, new Vector3(-mScreenRatio * 1080 * 0.5f, -1080 * 0.5f, 0f), 1 / mDurationRate);
                mMapBianKuang.sizeDelta = Vector3.Lerp(mMapBianKuang.sizeDelta, new Vector2(mScreenRatio * 1080, 1080), 1 / mDurationRate);
                mDurationRate--;
            }
        }
        if (!mIsMapUIScale)
        {
            if (mIsOnce)
            {
                mMapIcon.anchoredPosition = Vector2.zero;
                mIsOnce = false;
            }

            if (mDurationRate > 0)
            {
                // Small target at ratio 16/9: 1920×0.25 = 480 wide, 1080×0.375 = 405 high, at
                // (-240, -202.5).
                mMapBianKuang.anchoredPosition3D = Vector3.Lerp(mMapBianKuang.anchoredPosition3D, new Vector3(-mScreenRatio * 1080 * mWIDTY_POS_PRECENT * 0.5f, -1080 * mHEIGHT_POS_PRECENT * 0.5f, 0f), 1 / mDurationRate);
                mMapBianKuang.sizeDelta = Vector3.Lerp(mMapBianKuang.sizeDelta, new Vector2(mScreenRatio * 1080 * mWIDTY_POS_PRECENT, 1080 * mHEIGHT_POS_PRECENT), 1 / mDurationRate);
                mDurationRate--;
            }
        }
        if (mAlpha != mMapCanvasGroup.alpha)
        {
            // Each frame closes the gap by Time.deltaTime×5 of what remains, about 0.083 at 60
            // fps, and snaps once within 0.01 so the loop stops.
            mMapCanvasGroup.alpha = Mathf.Lerp(mMapCanvasGroup.alpha, mAlpha, Time.deltaTime * mStateSpeed);
            if (Mathf.Abs(mAlpha - mMapCanvasGroup.alpha) <= 0.01f)
            {
                mMapCanvasGroup.alpha = mAlpha;
            }
        }
    }
    /// <summary>
    /// 切换地图大小
    /// </summary>
    public void changeMapView()
    {
        // Restarting the counter mid-animation starts a fresh 12-step glide from wherever the
        // frame is now.
        mDurationRate = mDYRATION_TIMER;//帧数
        mIsMapUIScale = !mIsMapUIScale;
        mIsOnce = true;
    }
    /// <summary>
    /// 切换状态
    /// </summary>
    public void changeMapState(int _state)
    {
        mAlpha = _state;
    }

    /// <summary>
    /// 初始化保存有用数据
    /// </summary>
    public void initMap(MeshRenderer _mesh, DataInfo.RobotNode _data)
    {
        mRobotNode = _data;
        mEnvironmentTerrain = _mesh;
        mMapBianKuang.anchoredPosition3D = new Vector3(-1080 * mScreenRatio * mWIDTY_POS_PRECENT * 0.5f, -1080 * mHEIGHT_POS_PRECENT * 0.5f, 0f);
        mMapBianKuang.sizeDelta = new Vector2(1080 * mScreenRatio * mWIDTY_POS_PRECENT, 1080 * mHEIGHT_POS_PRECENT);
    }

    /// <summary>
    /// 更新iocn位置
    /// </summary>
    /// <param name="_rect"></param>
    /// <param name="_rectDic"></param>
    /// <param name="_vector2"></param>
    private void updateMapPos(RectTransform _rect,float _rectDic,Vector2 _vector2)
    {
        // Returns early until initMap has supplied the terrain.
        if (mEnvironmentTerrain == null)
        {
            return;
        }


        Vector2 iconPosXY = Vector2.zero;
        Vector3 iconRotation = Vector3.zero;

        // The car's x and z are turned into fractions of the terrain bounds: x = 50 on a terrain
        // 200 wide gives 0.25.
        float iconX = VehicleContol.getInstance.mMainCar.transform.position.x / mEnvironmentTerrain.bounds.size.x;
        float iconY = VehicleContol.getInstance.mMainCar.transform.position.z / mEnvironmentTerrain.bounds.size.z;

        // The fraction is scaled by _rectDic times the image size and shifted by _vector2: 0.25 ×
        // 1 × 2160 + 0 = 540.
        iconPosXY.x = (_rectDic * mMapImage.sizeDelta.x) * iconX + _vector2.x;
        iconPosXY.y = (_rectDic * mMapImage.sizeDelta.y) * iconY + _vector2.y;
        _rect.anchoredPosition = iconPosXY;

        iconRotation = mMapIcon.localEulerAngles;
        //箭头指向
        mMapIcon.localEulerAngles = iconRotation;
    }

    /// <summary>
    /// 加载Sprite
    /// </summary>
    /// <param name="relativePath"></param>
    /// <returns></returns>
    public Sprite loadSourceSprite(string relativePath)
    {
        // A missing path leaves objTemplate null, Instantiate throws, and the catch returns null
        // rather than failing.
        Object objTemplate = Resources.Load(relativePath, typeof(Sprite));
        Sprite g = null;
        try
        {
            g = Object.Instantiate(objTemplate) as Sprite;
        }
        catch (Exception)
        {
        }
        // Runs on success and failure alike, after the copy has been made.
        Resources.UnloadUnusedAssets();
        return g;
    }

    public void releaseRes()
    {
        mMapImage = null;
    }
}
