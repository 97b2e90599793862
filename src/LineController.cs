/*
 * Receives line commands as JSON strings, and either draws through its Line child or updates the
 * LineSet components that EnvironmentControl registered in RobotTrainerControl.mBianHao. start
 * must run before any draw call, because it creates mLine. Each command holds a linecmd array
 * whose lineinfo entries are comma-separated numbers. The first two numbers, joined by a dash,
 * form the key of the LineSet.
 */
using System.Collections;
using UnityEngine;

public class LineController : MHGameObject {

    static LineController mInstance;
    static readonly object mLock = new object();

    Line mLine;
    int count = 0;

    void Awake() {

        mInstance = this;
        gameObject.name = "LineController";
    }
    public static LineController getInstance {

        get {

            if (null == mInstance) {

                lock (mLock) {

                    mInstance = MHWidget.addChild<LineController>(RobotTrainerControl.getInstance.getGameObject);
                }
            }
            return mInstance;
        }
    }
    /// <summary>
    /// Creates and starts the Line child used by drawPressLine and drawWarningPoint.
    /// </summary>
    public void start() {

        mLine = MHWidget.addChild<Line>(getGameObject);
        mLine.start();
    }
    public void update() {
    }
    /// <summary>
    /// 绘制压线
    /// </summary>
    public void drawPressLine(string _json) {

        if (null == _json) {
            return;
        }
        mLine.drawPressLine(_json);

    }


    public void setLineState(string _lineCmd) {

        if (null == _lineCmd) {

            return;
        }

        Hashtable _obj = MHTool.jsonDecode(_lineCmd) as Hashtable;

        ArrayList _arrayList = _obj["linecmd"] as ArrayList;

        for (int i = 0; i < _arrayList.Count; i++) {

            string[] _info = (_arrayList[i] as Hashtable)["lineinfo"].ToString().Split(',');
            if (_info.Length >= 3) {

                string _bianhao = _info[0] + "-" + _info[1];
                int _index = int.Parse(_info[2]);

                if (RobotTrainerControl.getInstance.mBianHao.ContainsKey(_bianhao)) {
                }
            }
        }
    }
    //设置车道显示状态
    public void setLineTwinkle(string _lineCmd) {

        if (null == _lineCmd) {

            return;
        }

        Hashtable _obj = MHTool.jsonDecode(_lineCmd) as Hashtable;

        ArrayList _arrayList = _obj["linecmd"] as ArrayList;

        // Example: lineinfo 3,2,1 targets key 3-2 with value 1. Entries with fewer than three
        // fields or an unknown key are skipped, and a field that is not a number makes int.Parse
        // throw, which ends the loop.
        for (int i = 0; i < _arrayList.Count; i++) {

            string[] _info = (_arrayList[i] as Hashtable)["lineinfo"].ToString().Split(',');
            if (_info.Length >= 3) {

                string _bianhao = _info[0] + "-" + _info[1];
                int _index = int.Parse(_info[2]);

                if (RobotTrainerControl.getInstance.mBianHao.ContainsKey(_bianhao)) {

                    // Shown, blinking by the flag; a colour index above 4 keeps the lowest colour set.
                    RobotTrainerControl.getInstance.mBianHao[_bianhao].setLineAttribute(1, _index, int.MaxValue);
                }
            }
        }
    }
    // 设置车道属性
    public void setLineAttribute(string _lineCmd) {

        if (null == _lineCmd) {

            return;
        }

        Hashtable _obj = MHTool.jsonDecode(_lineCmd) as Hashtable;

        ArrayList _arrayList = _obj["linecmd"] as ArrayList;

        for (int i = 0; i < _arrayList.Count; i++) {

            string[] _info = (_arrayList[i] as Hashtable)["lineinfo"].ToString().Split(',');
            // Example: 3,2,1,0,1 sets key 3-2 with line index 1, state 0 and dashed 1. An entry
            // whose key is not registered resets every registered LineSet with 0, 0, 0.
            if (_info.Length >= 5) {

                string _bianhao = _info[0] + "-" + _info[1];
                int _lineindex = int.Parse(_info[2]);
                int _lineState = int.Parse(_info[3]);
                int _lineDashed = int.Parse(_info[4]);

                if (RobotTrainerControl.getInstance.mBianHao.ContainsKey(_bianhao)) {

                    RobotTrainerControl.getInstance.mBianHao[_bianhao].setLineAttribute(_lineindex, _lineState, _lineDashed);
                }
                else {

                    foreach (var item in RobotTrainerControl.getInstance.mBianHao) {

                        RobotTrainerControl.getInstance.mBianHao[item.Key].setLineAttribute(0, 0, 0);
                    }
                }
            }
        }
    }

    //根据1234区分颜色
    public Color GetColorText(int _colorIndex) {
        Color _color = Color.green;
        switch (_colorIndex) {
            case 1:
                _color = Color.red;
                break;
            case 2:
                _color = Color.green;
                break;
            case 3:
                _color = Color.yellow;
                break;
            case 4:
                _color = Color.red;
                break;

        }
        return _color;


       
      
    }
    /// <summary>
    /// Reads eight hex digits as RRGGBBAA and scales each byte to 0..1. Example: FF000080 gives red
    /// 1, alpha 128/255, about 0.502. A string shorter than eight characters makes Substring throw.
    /// </summary>
    public Color HexToColor(string hex) {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        float Red = (float)r / 255;
        float Green = (float)g / 255;
        float Blue = (float)b / 255;
        float Alpha = (float)a / 255;


        return new Color(Red,Green,Blue,Alpha);

    }


    /// <summary>
    /// 画关键点
    /// </summary>
    public void drawWarningPoint(string _json) {
        if (null == _json) {
            return;
        }
        mLine.drawWarningPoint(_json);

    }
    public void releaseRes() {

        if(mLine)
            mLine.releaseRes();
    }
}
