/*
 * Shows the overall-view camera's render texture in an image and records its width for coordinate
 * scaling.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 工程UI：在小车视角中显示全局摄像机的 2D 投影（渲染纹理）。
/// </summary>
public class ProjectUI : MHGameObject
{
    //投影图片（带 RawImage）
    public RectTransform mProjectImage;
    //投影遮罩，距离线放在它下面
    public RectTransform mProjectMask;

    //渲染纹理的宽度，LineDis 用它把纹理坐标换算到投影图片上
    [HideInInspector]
    public float mORIGIN_LENGHT = 1024;

    public void start()
    {
        // Must run after CameraControl exists, since it reads that camera's texture.
        RenderTexture _texture = CameraControl.getInstance.mOverallViewCamera.mProjectRenderTexture;
        mProjectImage.GetComponent<RawImage>().texture = _texture;
        // The actual width replaces the 1024 default: a 2048-wide texture sets 2048.
        mORIGIN_LENGHT = _texture.width;
    }

    //显示或隐藏投影
    public void setProjectState(bool _state)
    {
        getGameObject.SetActive(_state);
    }
}
