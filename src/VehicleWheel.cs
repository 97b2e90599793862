/*
 * Spins and steers one wheel from values MainVehicle pushes in: setCarSpeed sets the spin rate,
 * setWheelRotate the steering input and direction, and update, only after startRotate, turns the
 * wheel and eases the car's steering wheel toward that input.
 */
using UnityEngine;
using System.Globalization;

public class VehicleWheel : MHGameObject 
{
	private bool mIsRotating;
	private float mWheelDiameter = 0.616f;								//轮胎直径
	private float mCarSpeed;
	private int mWheelDic = -1;													//车轮方向
	private const float mSteeringWheel = 540.0f;								//方向盘
	private const float mWheelAngle = 45.0f;									//车轮能转的最大角度
	private float mCurrentWheelAngle = 0.0f;									//轮胎当前转的角度
	private float mTempWheelAngle = 0.0f;
	public bool mWheelRotating = false;

	private float mCurrentSpeed;
	private float mSteeringWheelSpeed = 0.05f;

	public void start()
	{
	}

	public void fixedUpdate()
	{
	}

	public void update()
	{
		if (mIsRotating) 
		{
			if (mWheelRotating) 
			{
				// Maps steering input clamped to ±540 onto ±45 degrees of wheel angle: 270 gives
				// 22.5.
				mCurrentWheelAngle = mTempWheelAngle * mWheelAngle / mSteeringWheel;
			}

			mCurrentSpeed += mCarSpeed * 360.0f * Time.deltaTime;
			getTransform.localRotation = Quaternion.Euler (mWheelDic * mCurrentSpeed, mCurrentWheelAngle, 0);

			if (mCurrentSpeed >= 360.0f) 
			{
				// Resets to zero rather than subtracting 360, so any overshoot past a full turn is
				// dropped.
				mCurrentSpeed = 0;
			}

			Quaternion _rotation = Quaternion.Euler (VehicleContol.getInstance.mMainCar.SteeringWheel.localEulerAngles.x, 0, mTempWheelAngle);

			// Each rotating wheel runs this, so the shared steering wheel is eased several times a
			// frame, by 0.05 of the gap each time.
			VehicleContol.getInstance.mMainCar.SteeringWheel.localRotation = Quaternion.Lerp 
				(VehicleContol.getInstance.mMainCar.SteeringWheel.localRotation, _rotation, mSteeringWheelSpeed);
		}
	}

	//开始转动
	public void startRotate()
	{
		mIsRotating = true;
	}

	//停止转动
	public void stopRotate()
	{
		mIsRotating = false;
	}

	/// <summary>
	/// /*方向*/
	/// </summary>
	/// <param name="_wheelValue">Wheel value.</param>
	public void setWheelRotate(string _wheelValue)
	{
		float _angle = 0.0f;
		int _type = 0;
		string[] _values = _wheelValue.Split (',');

		if (_values.Length >= 2) 
		{
			_angle = float.Parse (_values [1], CultureInfo.InvariantCulture);
			// With fewer than two parts, angle and type stay zero, which centers steering and
			// makes the spin direction factor zero.
			_type = int.Parse (_values [0]);
		}

		if (_angle >= -mSteeringWheel && _angle <= mSteeringWheel) 
		{
			mTempWheelAngle = _angle;
		}
		else
		{
			if (_angle < -mSteeringWheel)
				mTempWheelAngle = -mSteeringWheel;

			if (_angle > mSteeringWheel)
				mTempWheelAngle = mSteeringWheel;
		}

		mWheelDic = -_type;
	}

	public void setCarSpeed(float _carSpeed)
	{
		mCarSpeed = _carSpeed >= 0.0f ? _carSpeed : 0.0f;
	}

	public void releaseRes()
	{
		stopRotate ();
		mCurrentWheelAngle = 0.0f;
	}
}
