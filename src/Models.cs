// 数据模型的命名空间（MapUI 引用它，目前没有类型）。
namespace Models
{
}
