/// <summary>
/// Socket 连接（只有类型，项目中没有创建它的地方）。
/// </summary>
public class SocketConnect
{
}
