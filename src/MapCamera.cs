using UnityEngine;

/// <summary>
/// 摄像机
/// </summary>
public class MapCamera : MHGameObject
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public MapCamera() : base()
    {
	}

	/// <summary>
    /// 在第一次加帧更新前执行
    /// </summary>
    public void start()
    {
        // Hides the map camera at start. Nothing here shows it again.
        gameObject.SetActive(false);
    }

    public void setMapCamera()
    {

    }
}
