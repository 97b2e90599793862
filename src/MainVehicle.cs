/*
 * Moves a vehicle toward positions and Euler angles pushed in from outside, spreading each change
 * over a number of frames, then keeps it on the ground. Each update runs the position and rotation
 * interpolations, updates the wheels, raycasts points two units ahead and behind to set slope and
 * height, and places the car again. placeCar is where the transform moves; it also feeds
 * horizontal speed to every wheel and shifts the shadow camera and projector.
 */
using UnityEngine;
using PathologicalGames;

public class MainVehicle : MHGameObject 
{
	public GameObject mVehicleMainCamera;

	public VehicleWheel[] mWheels;

	public GameObject[] mVehicleCamera;
	public GameObject mThirdCameraLeft;
	public GameObject mThirdCameraRight;

	public GameObject[] mVehicleUI;
	
	public Transform SteeringWheel;					//方向盘

	public GameObject mReference;
	public GameObject mPersonGeBo;

	private const float mCAR_HALF_LENGTH = 2.0f;
	private int mLerpFrameCount = 1;

	private bool mIsPosLerping;
	private Vector3 mTargetPos;
	private int mPosLerpTimeCounter;

	private bool mIsRotationLerping;
	private Vector3 mLerpAngles;
	private Vector3 mTargetAngles;
	private int mRotationLerpTimeCounter;

	public void start()
	{
		DataInfo.ConfigNode _node = new DataInfo.ConfigNode (DataControl.getInstance.mJSON_CONFIG);
		mLerpFrameCount = _node.LerpFrameCount;

		for (int i = 0; i < mWheels.Length; ++i) {
			mWheels [i].start ();
			mWheels [i].startRotate ();
		}

		for (int j = 0; j < mVehicleUI.Length; ++j) {
			mVehicleUI [j].SetActive (false);
		}

		getChild (mReference);

		MainUI.getInstance.setVehicleUI ("L,0,0");
		MainUI.getInstance.setVehicleUI ("R,0,0");
	}

	public void fixedUpdate()
	{
		for (int i = 0; i < mWheels.Length; ++i) {
			mWheels [i].fixedUpdate ();
		}
	}

	public void update()
	{
		// This overwrites, every frame, the LerpFrameCount read from config in start, so the
		// shared static count is the value actually used.
		mLerpFrameCount = ProjectConstant.mDataFrameCount;

		if (mIsPosLerping) {
			if (mPosLerpTimeCounter < mLerpFrameCount) {
				int _count = mLerpFrameCount - mPosLerpTimeCounter;
				// Each step covers 1/(remaining frames) of the remaining gap: with 12 frames, step
				// 0 uses 1/12 and step 11 uses 1/1, landing exactly on the target; the next frame
				// only clears the flag. A count of zero or less ends lerping at once without
				// moving.
				placeCar (Vector3.Lerp (getTransform.position, mTargetPos, 1.0f / _count));

				mPosLerpTimeCounter++;
			} else {
				mPosLerpTimeCounter = 0;
				mIsPosLerping = false;
			}
		}

		if (mIsRotationLerping) {
			if (mRotationLerpTimeCounter < mLerpFrameCount) {
				int _count = mLerpFrameCount - mRotationLerpTimeCounter;
				mLerpAngles = Vector3.Lerp (mLerpAngles, mTargetAngles, 1.0f / _count);
				rotateCar (mLerpAngles);

				mRotationLerpTimeCounter++;
			} else {
				mRotationLerpTimeCounter = 0;
				mIsRotationLerping = false;
			}
		}

		// Wheels update after the lerp's placeCar has set their speed; the ground placement below
		// moves only vertically and so sets their speed to zero, which is what they see on frames
		// with no lerp.
		for (int i = 0; i < mWheels.Length; ++i) {
			mWheels [i].update ();
		}

		Vector3 _frontPoint = getTransform.position + getTransform.forward * mCAR_HALF_LENGTH;
		Vector3 _backPoint = getTransform.position - getTransform.forward * mCAR_HALF_LENGTH;

		Vector3 _frontPos = getRoadRaycastPoint (_frontPoint);
		Vector3 _backPos = getRoadRaycastPoint (_backPoint);

		// Setting forward rebuilds the rotation from this direction alone, so pitch follows the
		// line between the two ground hits and the lerped x and z angles from rotateCar are
		// replaced.
		getTransform.forward = (_frontPos - _backPos).normalized;

		float _posY = (_frontPos.y + _backPos.y) / 2;
		Vector3 _carPos = new Vector3 (getTransform.position.x, _posY, getTransform.position.z);

		placeCar (_carPos);
	}

	public void setCarPos(Vector3 _newPos)
	{
		mIsPosLerping = true;
		mTargetPos = _newPos;
		// Resetting the counter restarts the interpolation over the full frame count from wherever
		// the car is now.
		mPosLerpTimeCounter = 0;
	}

	public void setCarRotation(Vector3 _newRotation)
	{
		Vector3 _oldAngle = getTransform.eulerAngles;

		_newRotation.x = transAngle (_newRotation.x, _oldAngle.x);
		_newRotation.y = transAngle (_newRotation.y, _oldAngle.y);  
		_newRotation.z = transAngle (_newRotation.z, _oldAngle.z);  

		mIsRotationLerping = true;
		mTargetAngles = _newRotation;
		mRotationLerpTimeCounter = 0;
		mLerpAngles = getTransform.eulerAngles;
	}

	public void setWheelRotate(string _wheelRotate)
	{
		// Sends the same string to exactly the first four wheels, so mWheels must hold at least
		// four.
		for (int i = 0; i < 4; ++i) {
			mWheels [i].setWheelRotate (_wheelRotate);
		}
	}

	private void placeCar(Vector3 _newPos)
	{
		Vector3 _newForward = new Vector3 (_newPos.x, 0, _newPos.z);
		Vector3 _oldForward = new Vector3 (getTransform.position.x, 0, getTransform.position.z);

		float _distance = Vector3.Distance (_newForward, _oldForward);
		// Horizontal speed in units per second: a 0.5 unit move in a 0.02 s frame gives 25.
		float _carSpeed = _distance / Time.deltaTime;

		for (int i = 0; i < mWheels.Length; ++i) {
			mWheels [i].setCarSpeed (_carSpeed);
		}

		Vector3 _moveDistance = _newPos - getTransform.position;
		CameraControl.getInstance.moveShadowCamera (_moveDistance);
		CameraControl.getInstance.setProjectorPos (_newPos);
		getTransform.position = _newPos;

		if (ProjectConstant.mEnvironmentDingPeng) 
		{
			getEnvironmentDingPeng ();
		}
	}

	private void rotateCar(Vector3 _newRotation)
	{
		getTransform.rotation = Quaternion.Euler (_newRotation);
	}

	private float transAngle(float _angle, float _currentAngle)
	{
		_angle %= 360;

		// Example: current 350 and target 10 differ by 340, so the target becomes 370 and the lerp
		// turns 20 degrees forward instead of 340 back. C# % keeps the sign, so -30 stays -30.
		if (Mathf.Abs (_currentAngle - _angle) > 180) 
		{
			if (_angle < _currentAngle) 
			{
				_angle += 360;
			} 
			else if (_currentAngle < _angle) 
			{
				_angle -= 360;
			}
		}

		return _angle;
	}

	/// <summary>
	/// 获取车地面射线碰撞点
	/// </summary>
	/// <returns>The road raycast point.</returns>
	/// <param name="_pos">Position.</param>
	private Vector3 getRoadRaycastPoint(Vector3 _pos)
	{
		Vector3 _point = _pos;
		// The ray starts 5 units above the point and reaches 100 units down on the ground layer
		// only; a miss returns the input point unchanged.
		_pos.y += 5;

		RaycastHit hit;

		if (Physics.Raycast(_pos, Vector3.down, out hit, 100, 1 << LayerMask.NameToLayer(ProjectConstant.mGROUND_LAYERNAME))) 
		{
			_point = hit.point;
		}
		
		return _point;
	}

	private void getEnvironmentDingPeng()
	{
		RaycastHit hit;

		// Casts upward from the car on the line layer: a hit whose collider has the same name as
		// the mEnvironmentDingPeng object hides that renderer, no hit shows it again, and a hit on
		// any other collider leaves it as it is.
		if (Physics.Raycast (getTransform.position, Vector3.up, out hit, 100, 1 << LayerMask.NameToLayer (ProjectConstant.mLINE_LAYERNAME))) 
		{
			if (hit.collider != null && hit.collider.name == ProjectConstant.mEnvironmentDingPeng.name
				&& ProjectConstant.mEnvironmentDingPeng.enabled) 
			{
				ProjectConstant.mEnvironmentDingPeng.enabled = false;
			}
		} 
		else 
		{
			if (!ProjectConstant.mEnvironmentDingPeng.enabled) 
			{
				ProjectConstant.mEnvironmentDingPeng.enabled = true;
			}
		}
	}

	/// <summary>
	/// /*调整成显示车辆视角*/
	/// </summary>
	public void showVehicleView()
	{			
		mVehicleMainCamera.SetActive (true);
	}

	/// <summary>
	/// /*调整成不显示车辆视角*/
	/// </summary>
	public void hideVehicleView()
	{
		mVehicleMainCamera.SetActive (false);
	}

	/// <summary>
	/// 释放资源
	/// </summary>
	public void releaseRes()
	{
		for (int i = 0; i < mWheels.Length; ++i) {
			mWheels [i].releaseRes ();
		}
	}

	public void showThirdCamera(string _cameraType, float _cameraDis)
	{
		switch (_cameraType) 
		{
			case "L":
				mThirdCameraRight.SetActive (false);
				mThirdCameraLeft.SetActive (true);	
				break;

			case "R":
				mThirdCameraLeft.SetActive (false);
				mThirdCameraRight.SetActive (true);
				break;

			default:
				break;
		}
	}

	public void hideThirdCamera()
	{
		mThirdCameraRight.SetActive (false);
		mThirdCameraLeft.SetActive (false);	
	}

	public void setSmallCamera(string _smallInfo)
	{
		// mVehicleCamera must have at least five entries, since indices 2 to 4 are passed on.
		GameObject[] _panels = new GameObject[] 
		{
			mVehicleCamera[2],
			mVehicleCamera[3],
			mVehicleCamera[4],
		};

		MainUI.getInstance.setSmallUI (_smallInfo, _panels);
	}

	public void getChild(GameObject _gameObject)
	{
		foreach (Transform _child in _gameObject.GetComponentsInChildren<Transform>(true)) 
		{
			// Every descendant, inactive ones included, whose name contains a hyphen gets a new
			// LineSet component registered under its name.
			if (_child.name.Contains ("-")) 
			{
				RobotTrainerControl.getInstance.mBianHao.Add (_child.name, _child.gameObject.AddComponent<LineSet> ());
			}
		}
	}
}
