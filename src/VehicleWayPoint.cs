/// <summary>
/// 车辆的路点（起始路点）。
/// </summary>
public class VehicleWayPoint : MHGameObject
{
}
