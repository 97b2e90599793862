using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Sends notices to the host by calling static methods on a Java class (on iOS, the native functions).
/// </summary>
public class UnityCallPlatform
{
    private static UnityCallPlatform mInstance = null;
    private static object lockHelper = new object();

    //ios 平台接口，调用oc端初始化unity通知
    [DllImport("__Internal")]
    private static extern void setInitCompleted();

    //通知ios平台获取加载完毕
    [DllImport("__Internal")]
    private static extern void loadEnvironmentCompleted();

    //通知ios平台加载失败
    [DllImport("__Internal")]
    private static extern void loadEnvironmentFail();

    private AndroidJavaClass mAjc;

    private UnityCallPlatform()
    {
        // The Java class is bound once, when the single instance is created.
        mAjc = new AndroidJavaClass("com.welvinor.robottrainer.AndroidCallUnity");
    }

    /// <summary>
    /// 获取当前static模块类的实例化对象
    /// </summary>
    /// <returns></returns>
    public static UnityCallPlatform getInstance()
    {
        // Created on first request and reused for every later call.
        if (mInstance == null)
        {
            lock (lockHelper)
            {
                mInstance = new UnityCallPlatform();
            }
        }

        return mInstance;
    }

    /// <summary>
    /// 通知主平台unity初始化完毕
    /// </summary>
    public void setInitUnityCompleted()
    {
        // The method name must match the static method on the Java side exactly.
#if UNITY_IOS
        setInitCompleted();
#else
        mAjc.CallStatic("setInitCompleted");
#endif
    }

    /// <summary>
    /// 通知平台加载完毕
    /// </summary>
    public void unityLoadEnvironmentCompleted()
    {
#if UNITY_IOS
        loadEnvironmentCompleted();
#else
        mAjc.CallStatic("loadEnvironmentCompleted");
#endif
    }

    public void unityFirstLoadEnvironmentFail()
    {
#if UNITY_IOS
        loadEnvironmentFail();
#else
        mAjc.CallStatic("loadEnvironmentFail");
#endif
    }
}
