/*
 * Creates a vehicle behavior by reflection from the configured class name and starts it with the
 * vehicle before returning it.
 */
using System;

/// <summary>
/// 按配置的类名创建车辆行为（VehicleBehaviorBase 的子类）并启动。
/// </summary>
public class VehicleBehaviorFactory
{
    public static VehicleBehaviorBase createVehicleBehavior(Vehicle _vehicle, EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode)
    {
        // Looked up only in VehicleBehaviorBase's assembly, so the name must be
        // namespace-qualified.
        Type _type = typeof(VehicleBehaviorBase).Assembly.GetType(_vehicleBehaviorNode.ClassName);
        VehicleBehaviorBase _behavior = (VehicleBehaviorBase)Activator.CreateInstance(_type);
        _behavior.start(_vehicle, _vehicleBehaviorNode);
        return _behavior;
    }
}
