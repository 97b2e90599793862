/*
 * Draws an animated distance marker between two world points: a rotated line image, a label image
 * and a text giving the distance in centimetres. drawLineDis sets a target segment and colour, and
 * the externally called update eases the shown segment toward that target over a fixed number of
 * calls. update then places the marker in one of two layouts, chosen by LineUI.mIsChangeView. One
 * layout sits under the main vehicle UI in LineUI coordinates. The other sits under the projection
 * mask and is mapped through the overall-view camera. start must run before update, because update
 * scales the label from values cached there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LineDis : MHGameObject
{
	private Vector3 mStartVec;

	private Vector3 mEndVec;

	private Color mColor;

	private Vector3 mCurrentStartVec;

	private Vector3 mCurrentEndVec;

	private Color mCurrentColor;

	/// <summary>
	/// Number of update calls the easing takes to reach its target.
	/// </summary>
	private int mLineLerpTimer = 12;

	public RectTransform mLine_Dis;

	public RectTransform mLine_Image;

	public RectTransform mText_Image;

	private Vector2 mText_Image_Pos;

	private Vector3 mText_Image_Scale;

	private Vector2 mLine_Image_SizeData;

	public Text mText;

	private bool mLineDis;

	private int mTimer;

	private float mDic;

	private Vector3 mProVector3;

	/// <summary>
	/// Caches the label's designed position and scale and the line's height, which update mirrors
	/// or halves but never overwrites.
	/// </summary>
	public void start()
	{
		this.mText_Image_Pos = this.mText_Image.anchoredPosition;
		this.mText_Image_Scale = this.mText_Image.localScale;
		this.mLine_Image_SizeData = this.mLine_Image.sizeDelta;
	}

	public void update()
	{
		if (this.mLineDis)
		{
			if (this.mTimer < this.mLineLerpTimer)
			{
				// Lerping by 1/leftCount moves an equal share of the starting gap on each call:
				// with 12 steps, step 0 covers 1/12, and at step 11 leftCount is 1, so the value
				// lands on the target.
				int leftCount = this.mLineLerpTimer - this.mTimer;
				this.mCurrentStartVec = Vector3.Lerp(this.mCurrentStartVec, this.mStartVec, 1f / leftCount);
				this.mCurrentEndVec = Vector3.Lerp(this.mCurrentEndVec, this.mEndVec, 1f / leftCount);
				this.mCurrentColor = Color.Lerp(this.mCurrentColor, this.mColor, 1f / leftCount);
				this.mTimer++;
			}
			else
			{
				// On the call after the target is reached, the values are set exactly and easing
				// stops until drawLineDis gives a new target.
				this.mCurrentStartVec = this.mStartVec;
				this.mCurrentEndVec = this.mEndVec;
				this.mCurrentColor = this.mColor;
				this.mLineDis = false;
				this.mTimer = 0;
			}
		}
		Vector2 lineCenterPos = MainUI.getInstance.mLineUI.GetUIVector2(LineUI.GetVector3BetweenPoint(this.mCurrentStartVec, this.mCurrentEndVec));
		Vector2 carPos = MainUI.getInstance.mLineUI.GetUIVector2(VehicleContol.getInstance.mMainCar.transform.position);
		// mDic is +1 when the line centre is at or to the right of the main car in UI x, otherwise
		// -1. It flips the label's scale and offset horizontally.
		if (lineCenterPos.x >= carPos.x)
		{
			this.mDic = 1f;
		}
		else
		{
			this.mDic = -1f;
		}
		if (LineUI.mIsChangeView)
		{
			this.mLine_Dis.SetParent(MainUI.getInstance.mMainVehicleUI.getTransform);
			this.mText.GetComponent<RectTransform>().localScale = new Vector3(this.mDic, 1f, 1f);
			this.mText_Image.localScale = new Vector3(this.mDic * this.mText_Image_Scale.x, this.mText_Image_Scale.y, this.mText_Image_Scale.z);
			this.mText_Image.anchoredPosition = new Vector2(this.mDic * this.mText_Image_Pos.x, this.mText_Image_Pos.y);
			this.mLine_Dis.anchoredPosition3D = new Vector3(lineCenterPos.x, lineCenterPos.y, 0f);
			this.mLine_Image.localRotation = Quaternion.Euler(0f, 0f, LineUI.GetVector2Angle(MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentStartVec), MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentEndVec)));
			this.mLine_Image.sizeDelta = new Vector3(LineUI.GetVector2Dis(MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentStartVec), MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentEndVec)), this.mLine_Image_SizeData.y);
			// The distance is rounded to 3 decimals, multiplied by 100, then rounded again:
			// 0.12345 gives 0.123, then 12.3, and is shown as "12cm".
			this.mText.text = Mathf.Round((float)Math.Round(LineUI.GetVector3Dis(this.mCurrentStartVec, this.mCurrentEndVec), 3) * 100f) + "cm";
			this.mText.color = this.mCurrentColor;
		}
		else
		{
			this.mProVector3 = MainUI.getInstance.mRectTransform.InverseTransformPoint(MainUI.getInstance.mProjectUI.mProjectImage.position);
			Vector2 startScreenPos = CameraControl.getInstance.mOverallViewCamera.gameObject.GetComponent<Camera>().WorldToScreenPoint(this.mCurrentStartVec);
			Vector2 endScreenPos = CameraControl.getInstance.mOverallViewCamera.gameObject.GetComponent<Camera>().WorldToScreenPoint(this.mCurrentEndVec);
			// Screen coordinates are scaled by the projection image size over mORIGIN_LENGHT and
			// offset by the image's position minus half its size, so a screen x of half
			// mORIGIN_LENGHT lands on the image's centre x.
			Vector2 startProjectPos = new Vector2(startScreenPos.x / MainUI.getInstance.mProjectUI.mORIGIN_LENGHT * MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.x + this.mProVector3.x - MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.x / 2f, startScreenPos.y / MainUI.getInstance.mProjectUI.mORIGIN_LENGHT * MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.y + this.mProVector3.y - MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.y / 2f);
			Vector2 endProjectPos = new Vector2(endScreenPos.x / MainUI.getInstance.mProjectUI.mORIGIN_LENGHT * MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.x + this.mProVector3.x - MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.x / 2f, endScreenPos.y / MainUI.getInstance.mProjectUI.mORIGIN_LENGHT * MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.y + this.mProVector3.y - MainUI.getInstance.mProjectUI.mProjectImage.sizeDelta.y / 2f);
			Vector3 centerPos = MainUI.getInstance.mProjectUI.mProjectMask.InverseTransformPoint(MainUI.getInstance.mRectTransform.TransformPoint(LineUI.GetVector2BetweenPoint(startProjectPos, endProjectPos)));
			this.mLine_Dis.SetParent(MainUI.getInstance.mProjectUI.mProjectMask);
			this.mLine_Dis.anchoredPosition = centerPos;
			this.mLine_Dis.localScale = Vector3.one;
			this.mText.GetComponent<RectTransform>().localScale = new Vector3(this.mDic, 1f, 1f);
			// In this layout the label's scale and offset are half of their cached values.
			this.mText_Image.localScale = new Vector3(this.mDic * this.mText_Image_Scale.x / 2f, this.mText_Image_Scale.y / 2f, this.mText_Image_Scale.z);
			this.mText_Image.anchoredPosition = new Vector2(this.mDic * this.mText_Image_Pos.x / 2f, this.mText_Image_Pos.y / 2f);
			this.mLine_Image.localRotation = Quaternion.Euler(0f, 0f, LineUI.GetVector2Angle(MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentStartVec), MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentEndVec)));
			this.mLine_Image.sizeDelta = new Vector3(LineUI.GetVector2Dis(MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentStartVec), MainUI.getInstance.mLineUI.GetUIVector2(this.mCurrentEndVec)), this.mLine_Image_SizeData.y);
			this.mText.text = Mathf.Round((float)Math.Round(LineUI.GetVector3Dis(this.mCurrentStartVec, this.mCurrentEndVec), 3) * 100f) + "cm";
			this.mText.color = this.mCurrentColor;
		}
	}

	public void drawLineDis(Vector3 _start, Vector3 _end, Color _color)
	{
		// Equal end points hide the marker and zero the current values. drawLineDis reads zero as
		// nothing shown, so the next real line appears at once.
		if (_start == _end)
		{
			this.mCurrentEndVec = Vector3.zero;
			this.mCurrentStartVec = Vector3.zero;
			this.mCurrentColor = Color.clear;
			this.getGameObject.SetActive(false);
			this.mLineDis = false;
		}
		else
		{
			this.getGameObject.SetActive(true);
			// A zero current point means nothing is shown yet, so the line starts at the target
			// instead of easing in from the origin. Otherwise easing restarts from wherever the
			// line is now.
			if (this.mCurrentStartVec == Vector3.zero)
			{
				this.mCurrentStartVec = _start;
			}
			if (this.mCurrentEndVec == Vector3.zero)
			{
				this.mCurrentEndVec = _end;
			}
			if (this.mCurrentColor == Color.clear)
			{
				this.mCurrentColor = _color;
			}
			this.mStartVec = _start;
			this.mEndVec = _end;
			this.mColor = _color;
			this.mLineDis = true;
			this.mTimer = 0;
		}
	}

	/// <summary>
	/// Clears the points and colour so the next drawLineDis snaps in, but leaves the active state
	/// and the easing flag as they are.
	/// </summary>
	public void releaseRes()
	{
		this.mCurrentStartVec = Vector3.zero;
		this.mCurrentEndVec = Vector3.zero;
		this.mCurrentColor = Color.clear;
		this.mStartVec = Vector3.zero;
		this.mEndVec = Vector3.zero;
	}
}
