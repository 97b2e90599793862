using System.Collections.Generic;
using System.Text;

/// <summary>
/// 串口连接的设置与接收状态。
/// </summary>
public class ComData
{
    //端口名
    public string protName;
    //波特率
    public int baudRate;
    //不拆包时一条消息的字节数
    public int receivedBytesThreshold;
    //不拆包时消息头（十六进制）
    public string headHexStr;
    //未处理完的接收数据（十六进制）
    public StringBuilder receiveBuilder = new StringBuilder();
    //已拆好的消息
    public Queue<byte[]> receiveBytesQueue = new Queue<byte[]>();
    //正在拆包的数据
    public byte[] receiveBytes;
}
