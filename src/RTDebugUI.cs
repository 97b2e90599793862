/*
 * Fills a text once at start with the screen size and ProjectConstant.mDataFrameCount.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 调试界面：显示屏幕尺寸和数据帧数。
/// </summary>
public class RTDebugUI : MHGameObject
{
    public Text mText;

    public void start()
    {
        mText.text = "Screen " + Screen.width + "x" + Screen.height + "  DataFrameCount " + ProjectConstant.mDataFrameCount;
    }
}
