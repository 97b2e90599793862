/*
 * Draws and keeps two kinds of named screen lines, each built from a prefab under this object and
 * indexed by name. The two draw methods decode a JSON command, read each "lineinfo" text as six
 * comma-separated fields, and either redraw an existing line or create, start and register a new
 * one. update forwards the frame to every registered line. Static helpers give midpoints, angles
 * and distances, and the colour helpers turn a small index or an RRGGBBAA hex text into a Color.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using MiniJSON;
using System.Globalization;
/// <summary>
/// 连线类：用于连接2D 和3D坐标之间的位置--UI层级
/// </summary>
public class LineUI : MHGameObject
{
    /// <summary>
    /// Holds the most recently created LineDis; the dictionary below holds all of them by name.
    /// </summary>
    private LineDis mLineDis;
    // --- 开发物体 -- 取带信息
    public Dictionary<string, LineDis> mLineUiDisInfo = new Dictionary<string, LineDis>();
    // --- UI物体 -- 带信息
    public Dictionary<string, LineUIDis> mLineHsjUiDisInfo = new Dictionary<string, LineUIDis>();

    private LineUIDis mHsjUiLine;
    /// <summary>
    /// 是否切换2d地图界面 -和第一人称相机冲突 --两个画线方式不一致
    /// </summary>
    public static bool mIsChangeView = false;
    public void start()
    {

    }
    /// <summary>
    /// 受帧数影响
    /// </summary>
    public void update()
    {
        // Each registered line gets its own update call once per frame, driven by MainUI.Update.
        if (mLineUiDisInfo.Count > 0)
        {
            foreach (LineDis _data in mLineUiDisInfo.Values)
            {
                _data.update();
            }
        }
        //UI物体
        if (mLineHsjUiDisInfo.Count > 0)
        {
            foreach (LineUIDis _data in mLineHsjUiDisInfo.Values)
            {
                _data.update();
            }
        }

    }
    //-- 开发连线距离方法 --- 
    /// <summary>
    /// 画屏幕线
    /// </summary>
    public void drawDisLine(string lineInfo)
    {
        if (lineInfo == null)
            return;
        // The decoded text must be an object whose "linecmd" key holds an array of objects with a
        // "lineinfo" field; otherwise linelist is null and the loop throws.
        Hashtable lineInfoHashTable = MHTool.jsonDecode(lineInfo) as Hashtable;
        ArrayList linelist = lineInfoHashTable["linecmd"] as ArrayList;
        for (int i = 0; i < linelist.Count; i++)
        {
            // Fields are name, then two pairs handed to MHTool.StringToVector3 for start and end,
            // then the colour index; entries with fewer than six fields are skipped.
            string[] lineArray = (linelist[i] as Hashtable)["lineinfo"].ToString().Split(',');
            if (lineArray.Length < 6)
                continue;
            string lineName = lineArray[0];
            Vector3 start = MHTool.StringToVector3(lineArray, 1, 2);
            Vector3 end = MHTool.StringToVector3(lineArray, 3, 4);
            // int.Parse throws on a non-numeric colour field, which stops the rest of the batch.
            Color pressColor = GetColorText(int.Parse(lineArray[5]));
            // A name already seen only redraws its line, so a repeated name in one command moves
            // one line rather than adding a second.
            if (mLineUiDisInfo.ContainsKey(lineArray[0]))
            {
                mLineUiDisInfo[lineArray[0]].drawLineDis(start, end, pressColor);
            }
            else
            {
                // New lines come from the "3D/Line/Line_Dis" prefab, are named after the line,
                // registered, started, and only then drawn.
                mLineDis = MHWidget.addChildWithPrefab(getGameObject, MHWidget.Instantiate("3D/Line/Line_Dis"), true, false).GetComponent<LineDis>();
                mLineDis.name = lineName;
                mLineUiDisInfo.Add(lineName, mLineDis.GetComponent<LineDis>());
                if (mLineDis)
                {
                    mLineDis.start();
                }
                mLineUiDisInfo[lineArray[0]].drawLineDis(start, end, pressColor);

            }

        }

    }

    /// <summary>
    /// 画UI屏幕线
    /// </summary>
    /// <param name="_lineInfo"></param>
    public void drawHsjUiLine(string _lineInfo)
    {
        if (_lineInfo == null)
            return;
        Hashtable lineInfoHashTable = MHTool.jsonDecode(_lineInfo) as Hashtable;
        ArrayList linelist = lineInfoHashTable["linecmd"] as ArrayList;
        for (int i = 0; i < linelist.Count; i++)
        {
            string[] lineArray = (linelist[i] as Hashtable)["lineinfo"].ToString().Split(',');
            if (lineArray.Length < 6)
                continue;
            string lineName = lineArray[0];
            Vector3 start = MHTool.StringToVector3(lineArray, 1, 2);
            Vector3 end = MHTool.StringToVector3(lineArray, 3, 4);
            Color pressColor = GetColorText(int.Parse(lineArray[5]));
            // Same lookup rule as drawDisLine, but against the UI-line dictionary and the
            // "3D/Line/Line_UI" prefab.
            if (mLineHsjUiDisInfo.ContainsKey(lineName))
            {
                mLineHsjUiDisInfo[lineName].drawHsjUiLine(lineName, start, end, pressColor);
            }
            else
            {
                mHsjUiLine = MHWidget.addChildWithPrefab(getGameObject, MHWidget.Instantiate("3D/Line/Line_UI"), true, false).GetComponent<LineUIDis>();
                mHsjUiLine.name = lineName;
                mLineHsjUiDisInfo.Add(lineName, mHsjUiLine.GetComponent<LineUIDis>());
                if (mHsjUiLine)
                {
                    mHsjUiLine.start();
                }
                mLineHsjUiDisInfo[lineArray[0]].drawHsjUiLine(lineName, start, end, pressColor);

            }

        }

    }
    //------公共一部分-- 用于公式

    /// <summary>
    /// 世界坐标系转化为UI2D坐标
    /// </summary>
    /// <param name="_3dVector3"></param>
    /// <returns></returns>
    public Vector2 GetUIVector2(Vector3 _3dVector3)
    {
        Vector2 _2dVector2;
        // The world point is projected by the overall-view camera to screen space, then mapped
        // into this object's RectTransform through the UI camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(getGameObject.GetComponent<RectTransform>(),
        CameraControl.getInstance.mOverallViewCamera.GetComponent<Camera>().WorldToScreenPoint(_3dVector3),
        MainUI.getInstance.mUICamera, out _2dVector2);
        return _2dVector2;
    }

    /// <summary>
    /// 获取中点坐标
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static Vector3 GetVector3BetweenPoint(Vector3 _start, Vector3 _end)
    {
        // Direction times half the distance, added to the start, is the midpoint: (0,0,0) to
        // (4,0,0) gives (2,0,0); equal points give a zero direction and return the start.
        Vector3 direction = (_end - _start).normalized;
        Vector3 half = direction * GetVector3Dis(_end, _start) * 0.5f;
        return half + _start;
    }
    /// <summary>
    /// 获取中点坐标
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static Vector2 GetVector2BetweenPoint(Vector2 _start, Vector2 _end)
    {
        Vector2 direction = (_end - _start).normalized;
        // The Vector2 arguments widen to Vector3 with z = 0, so the distance is the plain 2D
        // distance.
        Vector2 half = direction * GetVector3Dis(_end, _start) * 0.5f;
        return half + _start;
    }
    /// <summary>
    /// 获取旋转角度
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static float GetVector2Angle(Vector2 _start, Vector2 _end)
    {
        // Angle of the start-to-end vector from the +x axis in degrees, counter-clockwise: (0,0)
        // to (0,1) gives 90, to (-1,0) gives 180.
        float n = Mathf.Atan2((_end - _start).y, (_end - _start).x) * Mathf.Rad2Deg;
        return n;
    }
    /// <summary>
    /// 获取距离
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static float GetVector3Dis(Vector3 _start, Vector3 _end)
    {
        float dis = Vector3.Distance(_end, _start);
        return dis;
    }
    /// <summary>
    /// 获取距离2D
    /// </summary>
    /// <param name="_start"></param>
    /// <param name="_end"></param>
    /// <returns></returns>
    public static float GetVector2Dis(Vector2 _start, Vector2 _end)
    {
        float dis = Vector2.Distance(_end, _start);
        return dis;

    }
    /// <summary>
    /// 颜色
    /// </summary>
    /// <param name="_colorIndex"></param>
    /// <returns></returns>
    public Color GetColorText(int _colorIndex)
    {
        // Indexes outside 1–4 fall back to green.
        Color color = Color.green;
        switch (_colorIndex)
        {
            case 1:
                color = Color.red;
                break;
            case 2:
                color = Color.green;
                break;
            case 3:
                color = Color.yellow;
                break;
            case 4:
                color = HexToColor("00E599FF");
                break;
        }
        return color;
    }
    /// <summary>
    /// 转成颜色对象
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public Color HexToColor(string hex)
    {
        // Expects at least eight hex digits in RRGGBBAA order; a shorter text makes Substring
        // throw.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        // Each byte is scaled to 0–1: "FF" gives 1.0 and "80" gives 128/255, about 0.502.
        float rf = (float)r / 255;
        float gf = (float)g / 255;
        float bf = (float)b / 255;
        float af = (float)a / 255;

        return new Color(rf, gf, bf, af);
    }
    public void releaseRes()
    {
        // Every line of both kinds is released before the name lookups are cleared; the line
        // objects are not destroyed here.
        if (mLineUiDisInfo != null)
        {
            foreach (LineDis _data in mLineUiDisInfo.Values) _data.releaseRes();
            mLineUiDisInfo.Clear();
        }
        if (mLineHsjUiDisInfo != null)
        {
            foreach (LineUIDis _data in mLineHsjUiDisInfo.Values) _data.releaseRes();
            mLineHsjUiDisInfo.Clear();
        }
        if (mLineDis != null)
        {
            mLineDis.releaseRes();
        }
        if (mHsjUiLine != null)
        {
            mHsjUiLine.releaseRes();
        }
    }

}
