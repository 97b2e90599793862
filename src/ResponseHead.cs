// 响应头（GameController 只保存引用，没有读取任何字段）。
namespace WindOfTeam.Pack
{
    public class ResponseHead
    {
    }
}
