/*
 * Reads and writes files in an OSS bucket through a single DLOssTransmiter that the constructor
 * builds when the chosen type is OSS. The constructor also makes sure the bucket exists, so the
 * download, upload and existence methods can assume it does. Each public method switches on the
 * transfer type fixed at construction and passes the bucket name with its arguments to the
 * matching DLOssTransmiter call.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Aliyun.OSS.Util;
using MiniJSON;
using System;
using UnityEngine;

/// <summary>
/// 储存端类，写读取数据的接口
/// </summary>
public class DLResourceTransmiter
{
    /// <summary>
    /// 存储类型枚举
    /// </summary>
    public enum TransmitType
    {
        OSS = 0,
        FTP = 1
    }
    /// <summary>
    /// Set once in the constructor and never changed, so every later switch takes the same branch.
    /// </summary>
    private TransmitType mTansmitType; //本科目业务传输类型

    private DLOssTransmiter mOssTransmiter; //本科目使用的传输类型，只能使用一种类型进行传输


    /// <summary>
    /// 本科目使用的资源存储类型，构造期间必须设定存储类型
    /// </summary>
    /// <param name="_transmitType"></param>
    public DLResourceTransmiter(TransmitType _transmitType)
    {
        mTansmitType = _transmitType;

        switch (mTansmitType)
        {
            case TransmitType.OSS:
                {
                    // Endpoint and key pair come from MHConstant; the client is built once and
                    // reused by every transfer.
                    mOssTransmiter = new DLOssTransmiter(MHConstant.mEND_POINT,MHConstant.mACCESS_KEY_ID,MHConstant.mACCESS_KEY_SECRET);
                    // The bucket is checked and created before the constructor returns, so the
                    // transfer methods never create it themselves.
                    if (!mOssTransmiter.isBucketExist("duolunstorage"))
                    {
                        mOssTransmiter.createBucket("duolunstorage");
                    }
                }
                break;
        }
    }


    /// <summary>
    /// 下载储存的文件
    /// </summary>
    /// <param name="_fileName">文件名称</param>
    /// <param name="_fileSaveName"></param>
    /// <param name="_callback"></param>
    public void downLoadFile(string _fileName, string _fileSaveName, Action _callback = null)
    {
        switch (mTansmitType)
        {
            case TransmitType.OSS:
                {
                    // The object key is _fileName; _fileSaveName is passed on as the local save
                    // target.
                    mOssTransmiter.getObject("duolunstorage",_fileName, _fileSaveName);
                }
                break;
        }

        // The callback runs right after the transfer call returns, with no argument and no result
        // status.
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// 上传文件
    /// </summary>
    /// <param name="_fileName">文件名称</param>
    /// <param name="_filePath"></param>
    /// <param name="_callback"></param>
    public void uploadFile(string _fileName, string _filePath, Action _callback = null)
    {
        switch (mTansmitType)
        {
            case TransmitType.OSS:
                {
                    // _fileName becomes the object key and _filePath is passed on as the local
                    // source file.
                    mOssTransmiter.putObject("duolunstorage",_fileName, _filePath);
                }
                break;
        }

        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// 判断资源是否存在
    /// </summary>
    /// <param name="_fileName">文件名称</param>
    /// <returns></returns>
    public bool isFileExist(string _fileName)
    {
        // Stays false unless the OSS branch sets it from the bucket lookup.
        bool result = false;

        switch (mTansmitType)
        {
            case TransmitType.OSS:
                {
                    result = mOssTransmiter.isObjectExist("duolunstorage",_fileName);
                }
                break;
        }

        return result;
    }
}
