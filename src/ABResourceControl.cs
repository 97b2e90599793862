/*
 * Keeps one lazily created instance that syncs asset-bundle record files with remote storage
 * through a transmitter, then loads bundles by name. init must run before any load, since it
 * creates the transmitter and fills both record maps. It reads the local version from version.txt
 * under the native path, downloads and LZMA-unpacks the server's version file over that same file,
 * and builds the local record map. When the versions differ or the local record file is missing,
 * it downloads the server's record file into the server map; otherwise the server map is the local
 * map. Either path also replaces DataControl's robot JSON with the record file's RobotConfig.
 * Loading looks a name up in the server map, downloads and unpacks the versioned bundle if it is
 * not already cached, and passes the versioned name to MHResourceCache.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/** AB资源管理类
 * */
public class ABResourceControl
{
	/** 单例 **/
    private static ABResourceControl mInstance = null;

    /** AssetBundle文件传输类 **/
    private DLResourceTransmiter mABTransmiter;

    /** 记录文件记录 **/
    private Dictionary<string, DataInfo.ABRecord> mLocalRecords = new Dictionary<string, DataInfo.ABRecord>();
    /** 记录文件记录 **/
    private Dictionary<string, DataInfo.ABRecord> mServerRecords = new Dictionary<string, DataInfo.ABRecord>();

    /** 私有构造函数 **/
    private ABResourceControl()
    {
    }

    /** 析构 **/
    ~ABResourceControl()
    {
    }

    #region singleton
    /** 线程锁 **/
    private static object _lock = new object();

    //同步初始化的方法
    private static void syncInit()
    {
        // The lock serializes creation when several threads pass the outer null check at the same
        // time.
        lock (_lock)
        {
            // Checked again inside the lock because another thread may have created the instance
            // between the outer check and taking the lock.
            if (mInstance == null)
            {
                mInstance = new ABResourceControl();
            }
        }
    }

    /** 获取单例 **/
    public static ABResourceControl getInstance
    {
        get
        {
            // Once an instance exists, this check skips the lock on every later call.
            if (mInstance == null)
            {
                syncInit();
            }

            if (mInstance == null)
            {
                MHDebug.LogError("ABResourceControl getInstance Error");
            }

            return mInstance;
        }
    }
    #endregion singleton

    /** @brief 初始化
	 * @param 
	 * @return 
	 **/
    public void init()
    {
        // Every download and existence check in init and in loadSingleAssetBundleResByName goes
        // through this transmitter, so it must exist before either runs.
        mABTransmiter = new DLResourceTransmiter(DLResourceTransmiter.TransmitType.OSS);

        // 获取本地AB文件版本
        string versionFilePath = MHConstant.mNATIVE_PATH + "version.txt";
        // Stays 0 when version.txt is missing or has no "Version" key, so the record file looked
        // for below becomes json_record_hash_0.txt.
        int localVersion = 0;
        if (File.Exists(versionFilePath))
        {
            Hashtable localversionHashtable = MHTool.jsonDecode(File.ReadAllText(versionFilePath)) as Hashtable;
            if (localversionHashtable.ContainsKey("Version"))
            {
                // The value is parsed from its string form, so a number stored as text or as a
                // JSON number both work; a non-integer value makes int.Parse throw
                // FormatException.
                localVersion = int.Parse(localversionHashtable["Version"].ToString());
            }
        }

        MHDebug.LogError("本地AB文件版本:" + localVersion);

        // 获取服务器AB文件版本
        int serverVersion = -1;
        string versionFileName = "version.txt";
        // Remote files are stored zipped, so "version.txt" becomes "version.zip".
        versionFileName = versionFileName.Replace("txt", "zip");
        // If the remote file is absent, serverVersion stays -1. For example, local version 3 then
        // differs, and the code below looks for json_record_hash_-1.zip.
        if (mABTransmiter.isFileExist(versionFileName))
        {
            string versionFilePathNative = MHConstant.mNATIVE_PATH + versionFileName;
            // The unzipped target is the same path as the local version.txt read above, so from
            // here on the local file holds the server's version number.
            string versionFilePathNativeTxt = versionFilePathNative.Replace("zip", "txt");
            // 下载version文件到本地
            mABTransmiter.downLoadFile(versionFileName, versionFilePathNative, null);

            // 解压version.zip版本号记录文件
            DLABTool.DecompressFileLZMA(versionFilePathNative, versionFilePathNativeTxt);
            // Only the unzipped text file is kept; the downloaded archive is removed.
            File.Delete(versionFilePathNative);

            Hashtable serverversionHashtable = MHTool.jsonDecode(File.ReadAllText(versionFilePathNativeTxt)) as Hashtable;
            if (serverversionHashtable.ContainsKey("Version"))
            {
                serverVersion = int.Parse(serverversionHashtable["Version"].ToString());
            }
        }

        MHDebug.LogError("服务器AB文件版本:" + serverVersion);

        // 获取本地记录文件
        string localRecordFilePathNative = MHConstant.mNATIVE_PATH + string.Format("json_record_hash_{0}.txt", localVersion);
        // The record file name follows the local version. For example, version 3 reads
        // json_record_hash_3.txt.
        if (File.Exists(localRecordFilePathNative))
        {
            Hashtable localRecordHashtable = MHTool.jsonDecode(File.ReadAllText(localRecordFilePathNative)) as Hashtable;
            DataInfo.ABRecordFile localRecordFile = new DataInfo.ABRecordFile(localRecordHashtable);
            foreach(Hashtable aRecord in localRecordFile.Records)
            {
                DataInfo.ABRecord temp = new DataInfo.ABRecord(aRecord);
                // Dictionary.Add throws ArgumentException if the record file lists the same ABName
                // twice.
                mLocalRecords.Add(temp.ABName, temp);
            }
        }

        // If the versions differ but the server has no record file for its version, mServerRecords
        // stays empty and every load reports the file as missing. A missing local record file (its
        // download failed after version.txt was already replaced) is fetched again.
        if (serverVersion != localVersion || !File.Exists(localRecordFilePathNative))
        {
            // 获取服务器上记录文件
            string serverRecordFileName = string.Format("json_record_hash_{0}.txt", serverVersion);
            // For example, server version 5 is fetched as json_record_hash_5.zip.
            serverRecordFileName = serverRecordFileName.Replace("txt", "zip");
            if (mABTransmiter.isFileExist(serverRecordFileName))
            {
                // 如果服务器更新了，将本地记录文件删除
                if (File.Exists(localRecordFilePathNative))
                {
                    // Only the old file on disk is removed; mLocalRecords keeps the old entries in
                    // memory, and loading uses them to find and delete outdated cached bundles.
                    File.Delete(localRecordFilePathNative);
                }
                string serverRecordFilePathNative = MHConstant.mNATIVE_PATH + serverRecordFileName;
                // The unzipped text becomes the next launch's local record file, because
                // version.txt now carries the same version number.
                string serverRecordFilePathNativeTxt = serverRecordFilePathNative.Replace("zip", "txt");
                // 下载记录文件压缩包到本地
                mABTransmiter.downLoadFile(serverRecordFileName, serverRecordFilePathNative, null);

                // 解压记录文件压缩包
                DLABTool.DecompressFileLZMA(serverRecordFilePathNative, serverRecordFilePathNativeTxt);

                File.Delete(serverRecordFilePathNative);
                // 读取文本文件，获取文件对象
                Hashtable serverRecordHashtable = MHTool.jsonDecode(File.ReadAllText(serverRecordFilePathNativeTxt)) as Hashtable;
                DataInfo.ABRecordFile serverRecordFile = new DataInfo.ABRecordFile(serverRecordHashtable);
                foreach (Hashtable aRecord in serverRecordFile.Records)
                {
                    DataInfo.ABRecord temp = new DataInfo.ABRecord(aRecord);
                    // As with the local map, a duplicate ABName throws here.
                    mServerRecords.Add(temp.ABName, temp);
                }

                // 将robot.json数据替换
                DataControl.getInstance.mJSON_ROBOT = MHTool.jsonDecode(serverRecordFile.RobotConfig) as Hashtable;
            }
        }
        else
        {
            // 不需要更新 用本地记录文件 
            mServerRecords = mLocalRecords;
            // From here both maps refer to the same dictionary. The record file for this version
            // exists here.
            Hashtable localRecordHashtable = MHTool.jsonDecode(File.ReadAllText(localRecordFilePathNative)) as Hashtable;
            // The file is parsed a second time only to read RobotConfig; its records are already
            // in mLocalRecords.
            DataInfo.ABRecordFile localRecordFile = new DataInfo.ABRecordFile(localRecordHashtable);
            // 将robot.json数据替换
            DataControl.getInstance.mJSON_ROBOT = MHTool.jsonDecode(localRecordFile.RobotConfig) as Hashtable;
        }
    }

    /// <summary>
    /// 加载unity3d资源
    /// </summary>
    /// <param name="_resName">包含后缀名</param>
    /// <param name="_startCallback"></param>
    /// <param name="_endCallback"></param>
    /// <returns></returns>
    public UnityEngine.Object loadSingleAssetBundleResByName(string _resName, Action _startCallback, Action<GameObject> _endCallback)
    {
        MHDebug.LogError("加载AssetBundle文件 name:" + _resName);
        UnityEngine.Object temp = null;
        // Names are lowercased before lookup, so "Car" and "car.unity3d" both search for the key
        // "car.unity3d".
        _resName = _resName.ToLower();
    
        // 加载单包Assetbundle文件
        string abName = _resName.EndsWith(".unity3d") ? _resName : _resName + ".unity3d";
        // An unknown name skips the start callback and goes straight to the null end callback
        // below.
        if (mServerRecords.ContainsKey(abName))
        {
            if (null != _startCallback)
            {
                // The start callback runs before any download, and the whole load completes
                // synchronously before this method returns.
                _startCallback();
            }

            // 包在记录文件中
            DataInfo.ABRecord record = mServerRecords[abName];
            // 拼接文件路径
            string dlName = record.ABName;
            // The cached file name carries the record's version. For example, "car.unity3d" at
            // ABVersion 7 gives "car_7.zip" here and "car_7.unity3d" two lines below.
            string temporaryFileName = dlName.Replace(".unity3d", string.Format("_{0}.zip", record.ABVersion));
            // The archive is downloaded to the native path, then decompressed next to it.
            string temporaryFilePathNative = MHConstant.mNATIVE_PATH + temporaryFileName;
            // Because the cache is keyed by the versioned name, a new ABVersion forces a fresh
            // download, while the same version reuses the file already on disk.
            string temporaryFilePathUnzip = temporaryFilePathNative.Replace("zip", "unity3d");
            // 如果本地不存在该文件  需要下载  处理本地目录
            if (!File.Exists(temporaryFilePathUnzip))
            {
                // 拼接AB文件LZMA压缩包文件名 DL文件路径地址
                string relativePath = "abs/" + temporaryFileName;
                // 下载LZMA压缩包到本地 临时目录
                mABTransmiter.downLoadFile(relativePath, temporaryFilePathNative, null);
                
                // 解压到缓存目录
                DLABTool.DecompressFileLZMA(temporaryFilePathNative, temporaryFilePathUnzip);
                // Only the unpacked bundle is kept; the archive is removed after decompression.
                File.Delete(temporaryFilePathNative);

                // 删除之前的AB文件
                if (mLocalRecords.ContainsKey(abName))
                {
                    // The name comes from the local record's version. For example, a local record
                    // at version 6 gives car_6.unity3d.
                    string oldFileName = mLocalRecords[abName].ABName.Replace(".unity3d", string.Format("_{0}.unity3d", mLocalRecords[abName].ABVersion));
                    string oldFilePathNative = MHConstant.mNATIVE_PATH + oldFileName;

                    // 如果存在缓存文件
                    if (File.Exists(oldFilePathNative))
                    {
                        File.Delete(oldFilePathNative);
                    }
                }

                // 本地patch包中AB文件，有些文件没有压缩，所以需要复制到native目录中，读取访问
                if (File.Exists(MHConstant.mNATIVE_PATH + abName))
                {
                    File.Delete(MHConstant.mNATIVE_PATH + abName);
                }
                // A second copy goes under the plain name, e.g. car.unity3d, beside the versioned
                // car_7.unity3d; overwrite is true, so an existing file at that path is replaced.
                File.Copy(temporaryFilePathUnzip, MHConstant.mNATIVE_PATH + abName, true);
            }

            // 从缓存目录获取资源
            string requestName = dlName.Replace(".unity3d", string.Format("_{0}", record.ABVersion));
            // The cache is asked for the versioned name without an extension, e.g. "car_7".
            temp = MHResourceCache.getInstance.load(requestName, true);
            GameObject go = temp as GameObject;
            // The check keeps an object that already carries DLFixShader from getting a second
            // one.
            if (null != go && null == go.GetComponent<DLFixShader>())
            {
                go.AddComponent<DLFixShader>();
            }
            if (null != _endCallback)
            {
                // If the asset is not a GameObject, the callback receives null, while the method
                // still returns the asset itself.
                _endCallback(go);
            }
        }
        else
        {
            if (null != _endCallback)
            {
                _endCallback(null);
            }
            MHDebug.LogError(string.Format("文件 {0} 不存在", _resName));
        }

		// Returns whatever the cache produced, or null for names missing from the server map.
		return temp;
    }

    /// <summary>
    /// 加载相关依赖的AB资源
    /// </summary>
    /// <param name="_resName"></param>
    /// <param name="_startCallback"></param>
    /// <param name="_progressCallback"></param>
    /// <param name="_endCallback"></param>
    /// <returns></returns>
	public UnityEngine.Object loadDependentAssetBundleResByName(string _resName, Action _startCallback = null, Action<float> _progressCallback = null, Action<bool> _endCallback = null)
	{
		UnityEngine.Object temp = null;
		return temp;
	}

    /// <summary>
    /// 加载AB文件
    /// </summary>
    /// <param name="_url">文件路径</param>
    /// <returns></returns>
    public UnityEngine.Object loadAssetBundleResByUrl(string _url)
    {
        MHDebug.LogError("加载AssetBundle文件 url:" + _url);
        // 删除DL上存储的路径
        string deleteStr = "driveLine/robotVehicle/" + DLABTool.GetBuildTargetPath();
        // Strips the storage prefix plus "abs/", so ".../abs/car.unity3d" becomes "car.unity3d";
        // the name load adds "abs/" back when downloading.
        _url = _url.Replace(deleteStr + "abs/", string.Empty);
        // No callbacks are passed, so the caller gets the asset only through the return value.
        return loadSingleAssetBundleResByName(_url, null, null);
    }
}
