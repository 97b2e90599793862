/*
 * Drives two on-screen rear-view mirror panels that show the left and right vehicle camera images.
 * setVehicleUI parses a command string to switch one side's camera and panel on or off and arms a
 * transition flag; fixedUpdate then moves that panel to its enlarged or default pose and sets or
 * clears the matching state. start must run first, because it records each panel's default
 * anchored position, which fixedUpdate and setVehicleUIHeight build on. The width and height
 * factors are shared by both sides.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class MainVehicleUI : MHGameObject
{
    private const float mHSJ_WIDE_RATIO = 0.236f;//海狮进的后视镜宽比率
    private const float mHSJ_HIGH_RATIO = 0.246f;//海狮进的后视镜高比率

    public RectTransform mLeftMirror;
    public RectTransform mRightMirror;
    public RectTransform mLeftMask;
    public RectTransform mRightMask;
    public RectTransform mLeftImage;
    public RectTransform mRightImage;

    private Vector2 mLeftMirrorAnchoredPosition;//左后视镜默认坐标
    private Vector2 mRightMirrorAnchoredPosition;//右后视镜默认坐标
    private bool mIsOpenLeftUI;//是否打开左侧摄像
    private bool mIsOpenRightUI;//是否打开右侧摄像
    /// <summary>
    /// With this value of 1, each transition makes one Lerp step with t = 1 / (1 - 0) = 1, so the
    /// panel snaps to its target in a single fixed step; on the next step the counter equals 1 and
    /// the else branch ends the transition.
    /// </summary>
    private const int mLERP_UI_TIMER = 1;
    private int mLerpLeftUIRatio;//左侧摄像插值变化
    private int mLerpRightUIRatio;//右侧摄像插值变化

    /// <summary>
    /// These factors stay at 1 until setVehicleUI receives an in-range ratio, and keep their last
    /// value across later calls.
    /// </summary>
    private float mScreeWidthRatio = 1;//标准屏宽比例
    private float mScreeHeightRatio = 1;//标准屏高比例
    private bool mIsResetLeft;
    private bool mIsReseRight;

    /// <summary>
    /// Becomes true only when an open transition finishes, one fixed step after the snap; closing
    /// that side sets it back to false.
    /// </summary>
    [HideInInspector]
    public bool mIsLeftBig;
    [HideInInspector]
    public bool mIsRightBig;

    public MainVehicleUI()
    {
        
    }
    public void start()
    {
        // These captured defaults are the base for the enlarged pose and the target of every
        // reset.
        mLeftMirrorAnchoredPosition = mLeftMirror.anchoredPosition;
        mRightMirrorAnchoredPosition = mRightMirror.anchoredPosition;
    }
    public void fixedUpdate()
    {
        // Open target is the default position with x times the width factor and y times the height
        // factor, and scale (width factor, height factor). Example: factors 2 and 1 with default
        // (100, -50) give position (200, -50) and scale (2, 1).
        if (mIsOpenRightUI)
        {
            if (mLerpRightUIRatio < mLERP_UI_TIMER)
            {
                int calRatio = mLERP_UI_TIMER - mLerpRightUIRatio;
                mRightMirror.anchoredPosition = Vector2.Lerp(mRightMirror.anchoredPosition,
                    new Vector2(mRightMirrorAnchoredPosition.x * mScreeWidthRatio,
                    mRightMirrorAnchoredPosition.y * mScreeHeightRatio), 1.0f / calRatio);
                mRightMirror.localScale = Vector2.Lerp(mRightMirror.localScale,
                    new Vector2(mScreeWidthRatio, mScreeHeightRatio), 1.0f / calRatio);
                mLerpRightUIRatio++;
            }
            else
            {
                mIsOpenRightUI = false;
                mIsRightBig = true;
            }
        }
        if (mIsOpenLeftUI)
        {
            if (mLerpLeftUIRatio < mLERP_UI_TIMER)
            {
                int calRatio = mLERP_UI_TIMER - mLerpLeftUIRatio;
                mLeftMirror.anchoredPosition = Vector2.Lerp(mLeftMirror.anchoredPosition,
                    new Vector2(mLeftMirrorAnchoredPosition.x * mScreeWidthRatio,
                    mLeftMirrorAnchoredPosition.y * mScreeHeightRatio), 1.0f / calRatio);
                mLeftMirror.localScale = Vector2.Lerp(mLeftMirror.localScale,
                    new Vector2(mScreeWidthRatio, mScreeHeightRatio), 1.0f / calRatio);
                mLerpLeftUIRatio++;
            }
            else
            {
                mIsOpenLeftUI = false;
                mIsLeftBig = true;
            }
        }

        // The reset branches share the per-side counters with the open branches and restore the
        // default position and a scale of one; the close path has already hidden the panel, so
        // this restore happens out of view.
        if (mIsResetLeft)
        {
            if (mLerpLeftUIRatio < mLERP_UI_TIMER)
            {
                int calRatio = mLERP_UI_TIMER - mLerpLeftUIRatio;
                mLeftMirror.anchoredPosition = Vector2.Lerp(mLeftMirror.anchoredPosition,
                    mLeftMirrorAnchoredPosition, 1.0f / calRatio);
                mLeftMirror.localScale = Vector2.Lerp(mLeftMirror.localScale, Vector2.one, 1.0f / calRatio);
                mLerpLeftUIRatio++;
            }
            else
            {
                mIsResetLeft = false;
            }
        }
        if (mIsReseRight)
        {
            if (mLerpRightUIRatio < mLERP_UI_TIMER)
            {
                int calRatio = mLERP_UI_TIMER - mLerpRightUIRatio;
                mRightMirror.anchoredPosition = Vector2.Lerp(mRightMirror.anchoredPosition,
                    mRightMirrorAnchoredPosition, 1.0f / calRatio);
                mRightMirror.localScale = Vector2.Lerp(mRightMirror.localScale, Vector2.one, 1.0f / calRatio);
                mLerpRightUIRatio++;
            }
            else
            {
                mIsReseRight = false;
            }
        }
    }
    public void update()
    {
        
    }
    public void releaseRes()
    {
        
    }
    /**设置UI以及UI动态变化
    * _uiValue:L,0,0 表示关闭左侧摄像   R,0,0 表示关闭右侧摄像机
    * _uiValue:L,宽比率,高比率 表示打开左侧摄像机 横竖屏比率    
    **/
    public void setVehicleUI(string _uiValue)
    {
        // Expects "type,width,height", such as "R,0.472,0.492". Fewer than three parts throws
        // IndexOutOfRangeException and a non-numeric part throws FormatException; InvariantCulture
        // makes '.' the decimal separator whatever the device locale.
        string[] uiValueStr = _uiValue.Split(',');
        string uiType = uiValueStr[0];
        float screenWidthRatio = float.Parse(uiValueStr[1], CultureInfo.InvariantCulture);//横屏比率
        float screenHeightRatio = float.Parse(uiValueStr[2], CultureInfo.InvariantCulture);//纵向比率

        // Only both values being zero closes a side; a single zero falls into the open branch,
        // where that zero leaves its factor unchanged.
        if (screenWidthRatio == 0f && screenHeightRatio == 0f)
        {//关闭摄像机
            switch (uiType)
            {
                case "L":
                    {
                        // Camera index 0 belongs to the left mirror and index 1 to the right.
                        VehicleContol.getInstance.mMainCar.mVehicleCamera[0].gameObject.SetActive(false);
                        mLeftMirror.gameObject.SetActive(false);
                        mLerpLeftUIRatio = 0;
                        mIsResetLeft = true;
                        mIsLeftBig = false;
                    }
                    break;
                case "R":
                    {
                        VehicleContol.getInstance.mMainCar.mVehicleCamera[1].gameObject.SetActive(false);
                        mRightMirror.gameObject.SetActive(false);
                        mLerpRightUIRatio = 0;
                        mIsReseRight = true;//重设右侧
                        mIsRightBig = false;
                    }
                    break;
            }
        }
        else
        {//打开摄像机
            // A ratio outside (mHSJ_WIDE_RATIO, 1] leaves the previous factor unchanged (1 before
            // the first change). Example: 0.472 / 0.236 gives 2, so the left mirror's width scale
            // and default x are doubled.
            if (screenWidthRatio <= 1 && screenWidthRatio > mHSJ_WIDE_RATIO)
            {//横屏比率属于可变比率范围
                mScreeWidthRatio = screenWidthRatio / mHSJ_WIDE_RATIO;
            }
            // Example: 0.492 / 0.246 gives a height factor of 2.
            if (screenHeightRatio <= 1 && screenHeightRatio > mHSJ_HIGH_RATIO)
            {//纵向比率属于可变比率范围
                mScreeHeightRatio = screenHeightRatio / mHSJ_HIGH_RATIO;
            }
            // The factors are updated before this switch, so a type other than L or R still
            // changes the shared factors but opens nothing.
            switch (uiType)
            {
                case "L":
                    {
                        // The panel's RawImage shows the camera's render target, and resetting the
                        // counter lets fixedUpdate run the open step.
                        mLeftImage.GetComponent<RawImage>().texture =
                            VehicleContol.getInstance.mMainCar.mVehicleCamera[0].GetComponent<Camera>().targetTexture;
                        VehicleContol.getInstance.mMainCar.mVehicleCamera[0].gameObject.SetActive(true);
                        mLeftMirror.gameObject.SetActive(true);
                        mIsOpenLeftUI = true;
                        mLerpLeftUIRatio = 0;
                    }
                    break;
                case "R":
                    {
                        mRightImage.GetComponent<RawImage>().texture =
                           VehicleContol.getInstance.mMainCar.mVehicleCamera[1].GetComponent<Camera>().targetTexture;
                        VehicleContol.getInstance.mMainCar.mVehicleCamera[1].gameObject.SetActive(true);
                        mRightMirror.gameObject.SetActive(true);
                        mIsOpenRightUI = true;
                        mLerpRightUIRatio = 0;
                    }
                    break;
            }
        }
    }

    /**设置UI坐标偏移高度
    **/
    public void setVehicleUIHeight(float _offset)
    {
        // Moves both panels to their unscaled defaults plus the offset, even if a panel is
        // currently enlarged, then stores these as the new defaults. Offsets therefore accumulate:
        // two calls with 10 shift the panels by 20, and later open and reset transitions use the
        // shifted defaults.
        mLeftMirror.anchoredPosition = new Vector2(
            mLeftMirrorAnchoredPosition.x, mLeftMirrorAnchoredPosition.y + _offset);
        mRightMirror.anchoredPosition = new Vector2(
            mRightMirrorAnchoredPosition.x, mRightMirrorAnchoredPosition.y + _offset);
        mLeftMirrorAnchoredPosition = mLeftMirror.anchoredPosition;
        mRightMirrorAnchoredPosition = mRightMirror.anchoredPosition;
    }
}
