/*
 * Builds children under a parent, either a new object carrying one component or an instantiated
 * prefab reparented with optional transform reset and layer copy. Prefab instances take their
 * source's name.
 */
using UnityEngine;

/// <summary>
/// 创建子物体与实例化预制体的工具。实例保留预制体自己的名字（没有 "(Clone)" 后缀）。
/// </summary>
public static class MHWidget
{
    /// <summary>
    /// 在 _parent 下新建名为 T 的子物体并挂上组件 T（Awake 在 AddComponent 内执行）。
    /// </summary>
    public static T addChild<T>(GameObject _parent) where T : Component
    {
        GameObject _gameObject = new GameObject(typeof(T).Name);
        Transform _transform = _gameObject.transform;
        // Passing false keeps the local values, which are then reset so the child sits at the
        // parent's origin with unit scale.
        _transform.SetParent(_parent.transform, false);
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        _transform.localScale = Vector3.one;
        _gameObject.layer = _parent.layer;
        return _gameObject.AddComponent<T>();
    }

    /// <summary>
    /// 把已实例化的 _child 挂到 _parent 下并返回它。
    /// _ifKeepLocalTransform：保留预制体的本地位置、旋转、缩放，否则归零；
    /// _ifKeepLayer：保留预制体根物体的层，否则改成父物体的层（只改根物体，子物体的层不变）。
    /// </summary>
    public static GameObject addChildWithPrefab(GameObject _parent, GameObject _child, bool _ifKeepLocalTransform = true, bool _ifKeepLayer = false)
    {
        Transform _transform = _child.transform;
        // Passing false keeps the prefab's stored local position, rotation and scale, now relative
        // to the new parent.
        _transform.SetParent(_parent.transform, false);
        if (!_ifKeepLocalTransform)
        {
            _transform.localPosition = Vector3.zero;
            _transform.localRotation = Quaternion.identity;
            _transform.localScale = Vector3.one;
        }
        if (!_ifKeepLayer)
        {
            _child.layer = _parent.layer;
        }
        return _child;
    }

    /// <summary>
    /// 从 Resources 加载预制体并实例化；找不到时返回 null。
    /// </summary>
    public static GameObject Instantiate(string _path)
    {
        // The path is relative to a Resources folder and has no extension, for example
        // "3D/CameraControl".
        GameObject _prefab = Resources.Load<GameObject>(_path);
        if (_prefab == null)
        {
            MHDebug.LogError("预制体不存在：" + _path);
            return null;
        }
        // A missing prefab returns before instantiating, so callers get null instead of an
        // instance.
        return Instantiate(_prefab);
    }

    public static GameObject Instantiate(GameObject _prefab)
    {
        GameObject _gameObject = Object.Instantiate(_prefab);
        _gameObject.name = _prefab.name;
        return _gameObject;
    }
}
