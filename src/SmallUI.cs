/*
 * Turns small camera previews on or off from a flag string. Each enabled camera's target texture
 * goes into its image, and the window shows only if any camera is on.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小窗口UI：显示传入的小相机画面。
/// </summary>
public class SmallUI : MHGameObject
{
    //小窗口
    public RectTransform mSmallWindow;
    //每个相机一张图
    public RawImage[] mSmallImages;

    public void start()
    {
        mSmallWindow.gameObject.SetActive(false);
    }

    // _smallInfo：逗号分隔的开关，每个相机一个，例如 "1,0,1" 显示第 1 和第 3 个相机
    public void setSmallCamera(string _smallInfo, GameObject[] _smallCamera)
    {
        string[] _flags = _smallInfo.Split(',');
        bool _anyOn = false;
        // Only as many cameras as images are handled. Missing flags count as off, so "1" with
        // three cameras shows only the first.
        for (int i = 0; i < _smallCamera.Length && i < mSmallImages.Length; i++)
        {
            // Each flag is parsed as an integer, and any value above 0 turns its camera on.
            bool _on = i < _flags.Length && int.Parse(_flags[i].Trim()) > 0;
            _smallCamera[i].SetActive(_on);
            if (_on)
            {
                mSmallImages[i].texture = _smallCamera[i].GetComponent<Camera>().targetTexture;
                _anyOn = true;
            }
            mSmallImages[i].gameObject.SetActive(_on);
        }
        mSmallWindow.gameObject.SetActive(_anyOn);
    }
}
