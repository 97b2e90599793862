/// <summary>
/// HTTP 请求（只有类型，项目中没有创建它的地方）。
/// </summary>
public class HttpRequest
{
}
