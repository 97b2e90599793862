/*
 * Base component that exposes its own GameObject and Transform as properties for subclasses.
 */
using UnityEngine;

/// <summary>
/// 项目组件基类：提供游戏对象和变换的快捷访问。
/// </summary>
public class MHGameObject : MonoBehaviour
{
    public GameObject getGameObject
    {
        get { return gameObject; }
    }

    public Transform getTransform
    {
        get { return transform; }
    }
}
