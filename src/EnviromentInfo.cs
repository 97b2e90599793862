using System.Collections;

/// <summary>
/// 环境配置节点，从 Hashtable 构建（同 DataInfo 的节点）。
/// </summary>
public class EnviromentInfo
{
    public struct VehicleNode
    {
        //车辆类型：0 自己，1 AI
        public int Type;
        //行为配置列表，每项一个 Hashtable（VehicleBehaviorNode）
        public ArrayList VehicleBehavior;

        public VehicleNode(Hashtable _table)
        {
            this.Type = int.Parse(_table["Type"].ToString());
            this.VehicleBehavior = _table["VehicleBehavior"] as ArrayList;
        }
    }

    public struct VehicleBehaviorNode
    {
        //行为类名，"-1" 表示跳过
        public string ClassName;

        public VehicleBehaviorNode(Hashtable _table)
        {
            this.ClassName = _table["ClassName"].ToString();
        }
    }
}
