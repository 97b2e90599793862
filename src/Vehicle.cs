/*
 * Builds a vehicle's behaviours from a configuration node and drives them. start records the
 * waypoint and node, then creates one behaviour per configured entry through the factory. update
 * runs each behaviour's action in list order, so start must come first. releaseRes empties both
 * collections.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : MHGameObject
{

	public enum VehicleType
	{
		Vehicle_SELF = 0,
		Vehicle_AI = 1,
	}

	public void start(VehicleWayPoint _wayPoint,EnviromentInfo.VehicleNode _vehicleNode)
	{
		mStartWayPoint = _wayPoint;
		mVehicleNode = _vehicleNode;
		// The node's integer Type is cast directly, so 0 gives Vehicle_SELF and 1 gives
		// Vehicle_AI.
		mVehicleType = (VehicleType)_vehicleNode.Type;

		for(int i=0;i<_vehicleNode.VehicleBehavior.Count;i++)
		{
			EnviromentInfo.VehicleBehaviorNode lVehicleBehaviorNode = new EnviromentInfo.VehicleBehaviorNode(_vehicleNode.VehicleBehavior[i] as Hashtable);
			// An entry whose ClassName is "-1" gets no behaviour object.
			if("-1".Equals(lVehicleBehaviorNode.ClassName))
                continue;
			VehicleBehaviorBase lVehicleBehavior = VehicleBehaviorFactory.createVehicleBehavior(this,lVehicleBehaviorNode);
			mBehaviorList.Add(lVehicleBehavior);
			// Dictionary.Add throws if two entries share a ClassName. The list add has already run
			// by then, so the list keeps the duplicate.
			mBehaviorDic.Add(lVehicleBehaviorNode.ClassName,lVehicleBehavior);
		}

	}

	public void fixedUpdate()
	{

	}

	public void update()
	{
		// Iterates by index over the list's size, so behaviours act in their configuration order.
		for(int i=0;i<mBehaviorList.size;i++)
		{
			mBehaviorList[i].action();
		}
	}

	public void releaseRes()
	{
		mBehaviorList.Clear();
		mBehaviorDic.Clear();
		mStartWayPoint = null;
	}

	private VehicleType mVehicleType;	
	private VehicleWayPoint mStartWayPoint;
	private EnviromentInfo.VehicleNode mVehicleNode;
	private MHBetterList<VehicleBehaviorBase> mBehaviorList = new MHBetterList<VehicleBehaviorBase>();
	private Dictionary<string,VehicleBehaviorBase> mBehaviorDic = new Dictionary<string, VehicleBehaviorBase>();
}
