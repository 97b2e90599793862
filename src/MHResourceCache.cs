/*
 * Keeps one shared cache of loaded objects by name in front of MHLoad, so each name is loaded once
 * and later requests get the stored object. getInstance creates the single instance on first use
 * under a lock, and free drops it so the next access starts with an empty cache. Every load path
 * reads and fills the same dictionary, and only non-null results are stored, so a failed load is
 * tried again on the next call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MHResourceCache
{
    public enum RESOURCE_TYPE
    {
        RESOURCE,
        EXTERN
    }
    /// <summary>
    /// Keys are resource names, or object names for load(Object); values are Unity objects or, for
    /// extern entries, whatever object was supplied, such as file text.
    /// </summary>
    Dictionary<string, object> mResourceDic;

    private MHResourceCache()
    {

        mResourceDic = new Dictionary<string, object>();
    }

    private static MHResourceCache mMHResourceCache = null;
    private static object mLock = new object();
    /// <summary>
    /// getInstance checks for null without the lock, so the check is repeated here inside the lock
    /// to keep two racing threads from each creating an instance.
    /// </summary>
    private static void syncInit()
    {
        lock (mLock)
        {
            if (mMHResourceCache == null)
            {
                mMHResourceCache = new MHResourceCache();
            }
        }
    }

    public static MHResourceCache getInstance
    {
        get
        {
            if (mMHResourceCache == null)
            {
                syncInit();
            }
            if (mMHResourceCache == null)
            {
                MHDebug.LogError("ABResourceCache getInstance failed");
            }
            return mMHResourceCache;
        }
    }

    public static void free()
    {
        mMHResourceCache = null;
    }

    /// <summary>
    /// A hit is cast with as, so an entry stored by loadExtern as a string comes back here as null
    /// rather than throwing.
    /// </summary>
    public UnityEngine.Object load(string name, bool _ifDown = false)
    {
        if (mResourceDic.ContainsKey(name))
        {
            return mResourceDic[name] as UnityEngine.Object;
        }
        UnityEngine.Object _object = MHLoad.getInstance.load(name, _ifDown);
        if (_object != null)
        {
            mResourceDic.Add(name, _object);
            return _object;
        }
        return null;
    }

    /// <summary>
    /// The type only matters on a miss; a hit returns whatever is stored under the name.
    /// </summary>
    public UnityEngine.Object load(string name, Type type, bool _ifDown = false)
    {
        if (mResourceDic.ContainsKey(name))
        {
            return mResourceDic[name] as UnityEngine.Object;
        }
        UnityEngine.Object _object = MHLoad.getInstance.load(name, type, _ifDown);
        if (_object != null)
        {
            mResourceDic.Add(name, _object);
            return _object;
        }
        return null;
    }

    /// <summary>
    /// Caches an object the caller already holds, keyed by its Unity name; the lookup is by value,
    /// so passing the same instance again returns it without adding it.
    /// </summary>
    public UnityEngine.Object load(UnityEngine.Object _object)
    {
        if (mResourceDic.ContainsValue(_object))
        {
            return _object;
        }
        if (_object != null)
        {
            mResourceDic.Add(_object.name, _object);
            return _object;
        }
        return null;
    }

    /// <summary>
    /// An entry already stored under the name wins over a supplied _object; MHLoad is only used
    /// when neither exists.
    /// </summary>
    public object loadExtern(string _name, bool _ifDown = false, object _object = null)
    {
        if (mResourceDic.ContainsKey(_name))
        {
            return mResourceDic[_name];
        }
        if (_object != null)
        {
            mResourceDic.Add(_name, _object);
            return _object;
        }
        UnityEngine.Object _loadedObject = MHLoad.getInstance.load(_name, _ifDown);
        if (_loadedObject != null)
        {
            mResourceDic.Add(_name, _loadedObject);
            return _loadedObject;
        }
        return null;
    }
    public string readToString(string name, bool _ifDown = false, RESOURCE_TYPE _resourceType = RESOURCE_TYPE.RESOURCE)
    {
        switch (_resourceType)
        {
            case RESOURCE_TYPE.RESOURCE:
                {
                    TextAsset _textAsset = load(name, _ifDown) as TextAsset;
                    return _textAsset.text;
                }
            case RESOURCE_TYPE.EXTERN:
                {
                    // The file is read before the cache is checked, because it is an argument, but
                    // its text is only stored when the name is not cached yet.
                    string _text = loadExtern(name, _ifDown, MHTool.readFileWithPath(name)) as string;
                    return _text;
                }
            default:
                MHDebug.LogError("资源类型不对！");
                return null;
        }
    }

    public UIAtlas atlas(string name, bool _ifDown = false)
    {
        GameObject _gameObject = load(name, typeof(UnityEngine.GameObject), _ifDown) as GameObject;
        UIAtlas _atlas = _gameObject.GetComponent<UIAtlas>();
        return _atlas;
    }

    public GameObject objects(string name, bool _ifDown = false)
    {
        GameObject _gameObject = load(name, typeof(UnityEngine.GameObject), _ifDown) as GameObject;
        return _gameObject;
    }

    public GameObject objects(UnityEngine.Object _object)
    {
        UnityEngine.Object _cachedObject = load(_object);
        GameObject _gameObject = _cachedObject as GameObject;
        return _gameObject;
    }

    public void armatureData(string _bonesDataFileName, string _atlasDataFileName)
    {
    }

    public void removeWithKeyResourceCache(string name)
    {
        if (mResourceDic.ContainsKey(name))
        {
            mResourceDic.Remove(name);
            // Removing the entry drops the cache's reference, so UnloadUnusedAssets can then free
            // the asset if nothing else holds it.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
    public void removeAllResourceCache()
    {

    }

    public void removeAllResourceCacheWithNotUnload()
    {
    }
}
