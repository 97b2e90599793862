using UnityEngine;

/// <summary>
/// Concrete VehicleBehaviorBase subclass; start, action and releaseRes all have empty bodies.
/// </summary>
public class VehicleAIBehavior : VehicleBehaviorBase
{
	public override void start(Vehicle _vehicle,EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode)
	{

	}

	public override void action()
	{

	}

	public override void releaseRes()
	{

	}
}
