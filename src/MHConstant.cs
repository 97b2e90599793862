/*
 * Supplies the local data folder and OSS storage settings, both derived from
 * Application.persistentDataPath, which must be set before first use.
 */
using UnityEngine;

/// <summary>
/// 路径与资源服务器（OSS）设置。
/// </summary>
public class MHConstant
{
    //本地数据目录（每次读取时取当前的数据目录）
    public static string mNATIVE_PATH
    {
        get { return Application.persistentDataPath + "/"; }
    }

    //OSS 终端：本机上的存储根目录（宿主程序与测试设置），默认为数据目录下的 oss
    public static string mEND_POINT;

    //在第一次使用时才初始化（此时数据目录已设置好）
    static MHConstant()
    {
        mEND_POINT = Application.persistentDataPath + "/oss";
    }

    //没有真实的密钥
    public static string mACCESS_KEY_ID = "";

    public static string mACCESS_KEY_SECRET = "";
}
