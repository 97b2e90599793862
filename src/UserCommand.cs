// 用户命令（GameController 只保存引用，没有读取任何字段）。
namespace com.cysato.game.balala3d.protoc
{
    /// <summary>
    /// Empty type with no fields, methods or explicit constructors.
    /// </summary>
    public class UserCommand
    {
    }
}
