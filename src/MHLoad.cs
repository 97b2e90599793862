/*
 * Lazily created singleton that loads one asset by name, either from Resources or from a bundle
 * file in the local data folder. It returns null when nothing is found.
 */
using System;
using UnityEngine;

/// <summary>
/// 资源加载：ifDown 为 true 时读取下载到本地的资源包，否则从 Resources 读取。
/// </summary>
public class MHLoad
{
    private static MHLoad mMHLoad = null;

    private MHLoad()
    {
    }

    public static MHLoad getInstance
    {
        get
        {
            if (mMHLoad == null)
            {
                mMHLoad = new MHLoad();
            }
            return mMHLoad;
        }
    }

    public UnityEngine.Object load(string _name, bool _ifDown)
    {
        // Without a type, any asset matches.
        return load(_name, typeof(UnityEngine.Object), _ifDown);
    }

    public UnityEngine.Object load(string _name, Type _type, bool _ifDown)
    {
        if (_ifDown)
        {
            return loadBundle(_name, _type);
        }
        return Resources.Load(_name, _type);
    }

    /// <summary>
    /// 本地包 mNATIVE_PATH + name + ".unity3d" 只有一个预制体，其资源名是预制体根物体的名字（与带版本的文件名不同），
    /// 所以取包里第一个指定类型的资源。文件不存在时返回 null。
    /// </summary>
    private UnityEngine.Object loadBundle(string _name, Type _type)
    {
        // Example: name "car" reads <data folder>/car.unity3d.
        string _path = MHConstant.mNATIVE_PATH + _name + ".unity3d";
        AssetBundle _bundle = AssetBundle.LoadFromFile(_path);
        if (_bundle == null)
        {
            MHDebug.LogError("本地资源包加载失败：" + _path);
            return null;
        }
        UnityEngine.Object _asset = null;
        foreach (UnityEngine.Object _item in _bundle.LoadAllAssets())
        {
            if (_type.IsInstanceOfType(_item))
            {
                _asset = _item;
                break;
            }
        }
        // Unload(false) frees the bundle but keeps loaded assets alive, so the returned object
        // stays usable. The bundle is unloaded even when no asset of the type matched, giving
        // null.
        _bundle.Unload(false);
        return _asset;
    }
}
