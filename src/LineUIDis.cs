/*
 * Draws a distance line over one of two mirror camera views, "L" or "R", and labels it with the 3D
 * length in cm. drawHsjUiLine picks the side's camera, image and mask and sets target endpoints
 * and colour. Each update call eases the current endpoints toward that target over 12 calls and
 * projects them through the side's camera. It then maps them into main UI space using the mirror
 * image's width and scale, and places, rotates and sizes the line image and label. Static flags
 * shared by every instance show or hide the "L" and "R" entries in LineUI's dictionary while that
 * mirror is enlarged. start must run before update so the label's base position is cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineUIDis : MHGameObject
{
    Vector3 mStartVec;
    Vector3 mEndVec;
    Color mColor;

    Vector3 mCurrentStartVec;
    Vector3 mCurrentEndVec;
    Color mCurrentColor;

    Vector3 mHsjVector3;
    Vector2 mText_Image_AnchoredPosition;

    public RectTransform mLine_UI_Dis;
    public RectTransform mLine_Image;
    public RectTransform mText_Image;
    RectTransform mLine_Parent;
    public Text mText;

    RectTransform mHsjRawImage;
    Camera mHsjCamera;

    const float mANGLE_OFFSET = 180f;
    const int mLINE_LERP_TIMER = 12;
    /// <summary>
    /// Divisor for the projected screen coordinates: a point at 1024 maps to the far edge of the
    /// mirror image.
    /// </summary>
    const float mORIGIN_LENGHT = 1024f;

    bool mLineDis = false;
    // Static: each line's update sets the scale of both the "L" and the "R" line.
    static bool mIsLeftLine = false;
    static bool mIsRightLine = false;
    string mHsj_Left_Gam;
    string mHsj_Right_Gam;

    int mTimer = 0;
    float mDic = 0f;

    float mAngle = 0f;

    float mHsjWide = 0f;
    float mHsjRotio = 0f;

    public void start()
    {
        // Hidden until drawHsjUiLine gets a non-degenerate line.
        getGameObject.SetActive(false);

        // Base label offset; update reuses its x with the side's sign.
        mText_Image_AnchoredPosition = mText_Image.anchoredPosition;
    }

    public void update()
    {
        // The "L" entry is indexed without a key check only when the flag is set, which
        // drawHsjUiLine does when it draws an "L" line.
        if (MainUI.getInstance.mMainVehicleUI.mIsLeftBig && mIsLeftLine)
        {
            MainUI.getInstance.mLineUI.mLineHsjUiDisInfo["L"].getTransform.localScale = Vector3.one;
        }
        else if (MainUI.getInstance.mLineUI.mLineHsjUiDisInfo.ContainsKey("L"))
        {
            MainUI.getInstance.mLineUI.mLineHsjUiDisInfo["L"].getTransform.localScale = Vector3.zero;
        }
        if (MainUI.getInstance.mMainVehicleUI.mIsRightBig && mIsRightLine)
        {
            MainUI.getInstance.mLineUI.mLineHsjUiDisInfo["R"].getTransform.localScale = Vector3.one;
        }
        else if (MainUI.getInstance.mLineUI.mLineHsjUiDisInfo.ContainsKey("R"))
        {
            MainUI.getInstance.mLineUI.mLineHsjUiDisInfo["R"].getTransform.localScale = Vector3.zero;
        }

        if (mLineDis)
        {
            if (mTimer < mLINE_LERP_TIMER)
            {
                int lerpNumber = mLINE_LERP_TIMER - mTimer;
                // With t = 1/(12 - mTimer), the remaining gap shrinks linearly: after step 0 it is
                // 11/12, after step 1 it is 10/12, and step 11 uses t = 1, landing exactly on the
                // target.
                mCurrentStartVec = Vector3.Lerp(mCurrentStartVec, mStartVec, 1f / lerpNumber);
                mCurrentEndVec = Vector3.Lerp(mCurrentEndVec, mEndVec, 1f / lerpNumber);
                mCurrentColor = Color.Lerp(mCurrentColor, mColor, 1f / lerpNumber);
                mTimer++;
            }
            else
            {
                // One call after the 12 easing steps, the values are set exactly and easing stops.
                mCurrentStartVec = mStartVec;
                mCurrentEndVec = mEndVec;
                mCurrentColor = mColor;

                mLineDis = false;
                mTimer = 0;
            }

        }

        // mDic is 0 when no side is set or the line was cleared, so no layout is done.
        if (mDic != 0)
        {
            // Centre of the mirror image in main UI local space; the mapped points are placed
            // relative to it.
            mHsjVector3 = MainUI.getInstance.mRectTransform.InverseTransformPoint(mHsjRawImage.position);

            Vector2 startVector2 = mHsjCamera.WorldToScreenPoint(mCurrentStartVec);
            Vector2 endVector2 = mHsjCamera.WorldToScreenPoint(mCurrentEndVec);

            Vector2 calculateStartVector;
            Vector2 calculateEndVector;

            if (mDic == -1)
            {
                // Screen x maps as x/1024 * width * scale + centreX - width*scale/2, e.g. x = 512,
                // width 400, scale 1 gives 200 - 200 = 0, the image centre. The y coordinate also
                // uses the image width, so the view is treated as square.
                calculateStartVector = new Vector2(startVector2.x / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.x + mHsjVector3.x - mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.x / 2,
                                                     startVector2.y / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.y + mHsjVector3.y - mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.y / 2);

                calculateEndVector = new Vector2(endVector2.x / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.x + mHsjVector3.x - mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.x / 2,
                                                   endVector2.y / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.y + mHsjVector3.y - mHsjWide * MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.y / 2);

                mHsjRotio = MainUI.getInstance.mMainVehicleUI.mLeftMirror.localScale.x;
            }
            else
            {
                calculateStartVector = new Vector2(startVector2.x / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.x + mHsjVector3.x - mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.x / 2,
                                                     startVector2.y / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.y + mHsjVector3.y - mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.y / 2);

                calculateEndVector = new Vector2(endVector2.x / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.x + mHsjVector3.x - mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.x / 2,
                                                   endVector2.y / mORIGIN_LENGHT * mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.y + mHsjVector3.y - mHsjWide * MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.y / 2);

                mHsjRotio = MainUI.getInstance.mMainVehicleUI.mRightMirror.localScale.x;
            }

            // The sign of mDic mirrors the label's x offset: left lines get the negated base
            // offset.
            mText_Image.anchoredPosition = new Vector2(mDic * mText_Image_AnchoredPosition.x, mText_Image_AnchoredPosition.y);

            // Left lines use 180 degrees about Y, which turns the label and its text around to
            // face the same way after the mirroring.
            mText_Image.localRotation = Quaternion.Euler(0f, mAngle, 0f);
            mText.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, mAngle, 0f);

            // The midpoint is found in main UI space, then moved through world space into the
            // mask's local space, where the line is parented.
            Vector3 linePosition = mLine_Parent.InverseTransformPoint(MainUI.getInstance.mRectTransform.TransformPoint(LineUI.GetVector2BetweenPoint(calculateStartVector, calculateEndVector)));
            mLine_UI_Dis.SetParent(mLine_Parent);
            mLine_UI_Dis.anchoredPosition = linePosition;
            mLine_UI_Dis.localScale = Vector3.one;

            mLine_Image.localRotation = Quaternion.Euler(0f, 0f, LineUI.GetVector2Angle(calculateStartVector, calculateEndVector));
            // The measured length already includes the mirror's x scale, so dividing by mHsjRotio
            // removes it for the line's local width.
            mLine_Image.sizeDelta = new Vector2(LineUI.GetVector2Dis(calculateStartVector, calculateEndVector) / mHsjRotio, mLine_Image.sizeDelta.y);

            // The world distance is rounded to 3 decimals, multiplied by 100 and rounded, e.g.
            // 0.4567 becomes 0.457, then 45.7, then 46cm.
            mText.text = Mathf.Round((float)System.Math.Round(LineUI.GetVector3Dis(mCurrentStartVec, mCurrentEndVec), 3) * 100) + "cm";
            mText.color = mCurrentColor;
        }
    }

    public void drawHsjUiLine(string _name, Vector3 _start, Vector3 _end, Color _color)
    {
        // Equal endpoints clear the line: it is hidden, the current state is zeroed and the side's
        // flag is dropped.
        if (_start == _end)
        {
            getGameObject.SetActive(false);

            mCurrentStartVec = Vector3.zero;
            mCurrentEndVec = Vector3.zero;
            mCurrentColor = Color.clear;

            if (_name == "L")
            {
                mHsj_Left_Gam = _name;
                mIsLeftLine = false;
            }
            if (_name == "R")
            {
                mHsj_Right_Gam = _name;
                mIsRightLine = false;
            }

            // mDic of 0 stops update from laying out the line.
            mDic = 0;
            mLineDis = false;
        }
        else
        {
            getGameObject.SetActive(true);

            if (_name == "L")
            {
                mHsj_Left_Gam = _name;

                // The side decides the mirror sign, label angle, image, camera index and mask used
                // by update.
                mDic = -1;
                mAngle = mANGLE_OFFSET;
                mHsjRawImage = MainUI.getInstance.mMainVehicleUI.mLeftImage;
                mHsjCamera = VehicleContol.getInstance.mMainCar.mVehicleCamera[0].GetComponent<Camera>();
                mLine_Parent = MainUI.getInstance.mMainVehicleUI.mLeftMask;

                mIsLeftLine = true;
            }
            if (_name == "R")
            {
                mHsj_Right_Gam = _name;

                mDic = 1;
                mAngle = 0;
                mHsjRawImage = MainUI.getInstance.mMainVehicleUI.mRightImage;
                mHsjCamera = VehicleContol.getInstance.mMainCar.mVehicleCamera[1].GetComponent<Camera>();
                mLine_Parent = MainUI.getInstance.mMainVehicleUI.mRightMask;

                mIsRightLine = true;
            }

            // Image width sets the mapped scale for both axes in update.
            mHsjWide = mHsjRawImage.sizeDelta.x;

            // A zeroed current endpoint, after a clear or releaseRes, means the line jumps
            // straight to the target rather than easing from the origin. A real endpoint at the
            // origin is treated the same way.
            if (mCurrentStartVec == Vector3.zero)
            {
                mCurrentStartVec = _start;
            }
            if (mCurrentEndVec == Vector3.zero)
            {
                mCurrentEndVec = _end;
            }
            if (mCurrentColor == Color.clear)
            {
                mCurrentColor = _color;
            }

            mStartVec = _start;
            mEndVec = _end;
            mColor = _color;

            // Each call restarts the 12-step easing from wherever the current line is.
            mLineDis = true;
            mTimer = 0;
        }
    }

    /// <summary>
    /// Only endpoints and the current colour are reset; the target colour, side and flags stay as
    /// they were.
    /// </summary>
    public void releaseRes()
    {
        mCurrentStartVec = Vector3.zero;
        mCurrentEndVec = Vector3.zero;
        mCurrentColor = Color.clear;

        mStartVec = Vector3.zero;
        mEndVec = Vector3.zero;
    }

    void creatCube(Vector3 _vec)
    {
        // Places a small red cube at the given position on the line layer.
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.transform.localPosition = _vec;
        cube.transform.localScale = Vector3.one * 0.1f;
        cube.layer = LayerMask.NameToLayer(ProjectConstant.mLINE_LAYERNAME);
        cube.GetComponent<MeshRenderer>().material.color = Color.red;
    }
}
