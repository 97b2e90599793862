/*
 * Shared layer names, a scene object name, the frame count MainVehicle interpolates over, and the
 * renderer it toggles.
 */
using UnityEngine;

public class ProjectConstant 
{
	public const string mMAP_LAYERNAME = "Map";				//地图层

	public const string mGROUND_LAYERNAME = "Ground";		//地面层

	public const string mLINE_LAYERNAME = "Line";			//线

	public const string mSceneSuiDaoDingPeng = "DRATANOR_dingpeng";

	public static int mDataFrameCount = 12;

	public static MeshRenderer mEnvironmentDingPeng;
}
