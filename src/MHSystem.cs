/*
 * Screen aspect over 16:9: 2400x1080 gives 1.25, and 1280x720 gives 1.
 */
using UnityEngine;

/// <summary>
/// 屏幕适配：当前宽高比相对设计宽高比（1280x720）的比例。
/// </summary>
public static class MHSystem
{
    public static float getWHScale()
    {
        return (Screen.width / (float)Screen.height) / (1280f / 720f);
    }
}
