/*
 * Base for vehicle behaviours: Vehicle.update calls action on each one, while start and releaseRes
 * are setup and teardown hooks.
 */
using UnityEngine;

public abstract class VehicleBehaviorBase 
{
	public abstract void start(Vehicle _vehicle,EnviromentInfo.VehicleBehaviorNode _vehicleBehaviorNode);
	public abstract void action();
	public abstract void releaseRes();
	protected Vehicle mVehicle;
	protected EnviromentInfo.VehicleBehaviorNode mVehicleBehaviorNode;
}
