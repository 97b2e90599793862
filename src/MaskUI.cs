using UnityEngine;

/// <summary>
/// 遮罩UI：加载资源时遮住画面。
/// </summary>
public class MaskUI : MHGameObject
{
    public GameObject mMask;

    //开始时还没有场景，遮罩显示；场景加载完成后 EnvironmentControl 隐藏它
    public void start()
    {
        setMask(true);
    }

    //显示或隐藏遮罩
    public void setMask(bool _mask)
    {
        mMask.SetActive(_mask);
    }
}
