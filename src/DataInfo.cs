/*
 * Turns decoded JSON tables into typed settings and asset records: each struct constructor reads
 * fixed keys from a Hashtable, converts each value with ToString and parses numbers where needed.
 * A missing key makes that ToString call throw a NullReferenceException, and text that does not
 * parse makes Parse throw, so every listed key must be present. StringToVector3 separately parses
 * comma-separated coordinate text.
 */
using System;
using System.Collections;
using UnityEngine;

public class DataInfo
{
	public DataInfo ()
	{
	}

	public struct ConfigNode
	{
		public bool IsDebug;
		public int LerpFrameCount;

		public ConfigNode(Hashtable _table)
		{
			// The comparison is exact and case-sensitive, so only the lowercase text true sets the
			// flag; True or any other value gives false.
			this.IsDebug = _table ["IsDebug"].ToString ().Equals ("true");
			this.LerpFrameCount = int.Parse (_table["LerpFrameCount"].ToString());
		}
	}

	public struct TouchConfig
	{
		public float OneMoveMinDistance;
		public float TwoMoveMinDistance;
		public float TwoScaleMinDistance;
		public float CameraTouchMoveScale;
		public float CameraTouchScaleValue;

		public float ViewToGroundSqrDistanceMin;
		public float ViewToGroundSqrDistanceMax;

		public float CameraTouchRotateScaleHorizontal;
		public float CameraTouchRotateScaleVertical;
		public float CameraRotationXMin;
		public float CameraRotationXMax;

		public TouchConfig(Hashtable _table)
		{	
			OneMoveMinDistance = float.Parse (_table["OneMoveMinDistance"].ToString ());
			TwoMoveMinDistance = float.Parse (_table["TwoMoveMinDistance"].ToString ());
			TwoScaleMinDistance = float.Parse (_table["TwoScaleMinDistance"].ToString ());
			CameraTouchMoveScale = float.Parse (_table ["CameraTouchMoveScale"].ToString ());
			CameraTouchScaleValue = float.Parse (_table ["CameraTouchScaleValue"].ToString ());
			ViewToGroundSqrDistanceMin = float.Parse(_table ["ViewToGroundSqrDistanceMin"].ToString());
			ViewToGroundSqrDistanceMax = float.Parse(_table ["ViewToGroundSqrDistanceMax"].ToString());

			CameraTouchRotateScaleHorizontal = float.Parse(_table ["CameraTouchRotateScaleHorizontal"].ToString());
			CameraTouchRotateScaleVertical = float.Parse(_table ["CameraTouchRotateScaleVertical"].ToString());
			CameraRotationXMin = float.Parse(_table ["CameraRotationXMin"].ToString());
			CameraRotationXMax = float.Parse(_table ["CameraRotationXMax"].ToString());
		}
	}

	public struct ABRecordFile
	{
		public int Version;
		public ArrayList Records;
		public string RobotConfig;

		public ABRecordFile(Hashtable _table)
		{
			this.RobotConfig = _table ["RobotConfig"].ToString ();
			this.Version = int.Parse(_table["Version"].ToString());
			// The as cast yields null instead of throwing when the key is missing or holds
			// something other than an ArrayList, so callers must check Records before iterating.
			this.Records = _table["Records"] as ArrayList;
		}
	}

	public struct ABRecord
	{
		public string ABName;
		public string ABHash;
		public int ABVersion;
		public ArrayList ABDependencies;

		public ABRecord(Hashtable _table)
		{
			this.ABName = _table ["ABName"].ToString ();
			this.ABHash = _table ["ABHash"].ToString ();
			this.ABVersion = int.Parse (_table ["ABVersion"].ToString ());
			// Like Records, a missing or mistyped dependency list leaves ABDependencies null
			// rather than empty.
			this.ABDependencies = _table ["ABDependencies"] as ArrayList;
		}
	}

	public struct RobotNode
	{
		public string mName;
		public string mPrefabName;
		public string mVehicleName;

		public RobotNode(Hashtable _table)
		{
			this.mName = _table ["Name"].ToString ();
			this.mPrefabName = _table ["PrefabName"].ToString ();
			this.mVehicleName = _table ["VehicleName"].ToString ();
		}
	}

	public static Vector3 StringToVector3(string _str)
	{
		char[] _splits = { ',' };
		// Example: "1.5,0,-2" splits into three parts and gives (1.5, 0, -2); parts past the third
		// are ignored, and fewer than three throw IndexOutOfRangeException.
		string[] _strArr = _str.Split (_splits);

		return new Vector3 (float.Parse (_strArr [0]), float.Parse (_strArr [1]), float.Parse (_strArr [2]));
	}
}
