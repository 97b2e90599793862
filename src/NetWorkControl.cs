/*
 * Lazily created singleton keeping lists of HTTP, UDP, socket and serial connections. Only serial
 * connections are polled each frame by listenMessage and closed when stopped; the other lists are
 * only added to, removed from and cleared.
 */
using System.Collections.Generic;

/// <summary>
/// 网络连接登记：每帧在主线程分发各个串口连接（ComConnect）的消息；停止时关闭并释放连接。
/// </summary>
public class NetWorkControl
{
    private static NetWorkControl mNetWorkControl = null;

    /// <summary>
    /// These three lists are only stored. Nothing here reads them apart from add, remove and clear.
    /// </summary>
    private List<HttpRequest> mHttpRequestList = new List<HttpRequest>();
    private List<UDPConnect> mUDPConnectList = new List<UDPConnect>();
    private List<SocketConnect> mSocketConnectList = new List<SocketConnect>();
    private List<ComConnect> mComConnectList = new List<ComConnect>();

    private NetWorkControl()
    {
    }

    public static NetWorkControl getInstance
    {
        get
        {
            if (mNetWorkControl == null)
            {
                mNetWorkControl = new NetWorkControl();
            }
            return mNetWorkControl;
        }
    }

    //主线程每帧调用
    public void listenMessage()
    {
        // 遍历副本：回调里可以增删连接
        ComConnect[] _comConnects = mComConnectList.ToArray();
        for (int i = 0; i < _comConnects.Length; i++)
        {
            // A connection stopped by an earlier callback in the same frame is skipped. One added
            // during the loop waits until the next frame.
            if (mComConnectList.Contains(_comConnects[i]))
            {
                _comConnects[i].listenerMessage();
            }
        }
    }

    #region Http
    public void addHttpRequest(HttpRequest _request)
    {
        // Duplicates are kept here, unlike addComConnect.
        mHttpRequestList.Add(_request);
    }

    public void stopAllHttpRequest()
    {
        mHttpRequestList.Clear();
    }
    #endregion

    #region UDP
    public void addUDPConnect(UDPConnect _udpConnect)
    {
        mUDPConnectList.Add(_udpConnect);
    }

    public void stopUDPConnect(UDPConnect _udpConnect)
    {
        mUDPConnectList.Remove(_udpConnect);
    }

    public void stopAllUDPConnect()
    {
        mUDPConnectList.Clear();
    }
    #endregion

    #region Socket
    public void addSocketConnect(SocketConnect _socketConnect)
    {
        mSocketConnectList.Add(_socketConnect);
    }

    public void stopSocketConnect(SocketConnect _socketConnect)
    {
        mSocketConnectList.Remove(_socketConnect);
    }

    public void stopAllSocketConnect()
    {
        mSocketConnectList.Clear();
    }
    #endregion

    #region Com
    public void addComConnect(ComConnect _comConnect)
    {
        // Adding the same connection twice is ignored, so it is polled once per frame.
        if (!mComConnectList.Contains(_comConnect))
        {
            mComConnectList.Add(_comConnect);
        }
    }

    //关闭并释放连接
    public void stopComConnect(ComConnect _comConnect)
    {
        // Only a registered connection is closed and released, so a second stop on the same one
        // does nothing. Closing comes before releasing resources.
        if (!mComConnectList.Remove(_comConnect))
        {
            return;
        }
        _comConnect.closeConnect();
        _comConnect.releaseRes();
    }

    public void stopAllComConnect()
    {
        // Iterates a copy because stopComConnect removes each entry from the list.
        ComConnect[] _comConnects = mComConnectList.ToArray();
        for (int i = 0; i < _comConnects.Length; i++)
        {
            stopComConnect(_comConnects[i]);
        }
    }
    #endregion
}
