/*
 * Holds the current MainVehicle and forwards frame updates and camera or pose commands to it.
 * start creates a default car from the 3D/Vehicle/Vehicle_1 resource. EnvironmentControl later
 * destroys that car and assigns a loaded vehicle to mMainCar. Most forwarders return early when no
 * car is set.
 */
using UnityEngine;

public class VehicleContol : MHGameObject {

    static VehicleContol mInstance;
    static readonly object mLock = new object();

    /// <summary>
    /// Replaced by EnvironmentControl when a vehicle finishes loading. Unity's null check also
    /// treats a destroyed car as missing.
    /// </summary>
    [HideInInspector]
    public MainVehicle mMainCar;

    void Awake() {

        mInstance = this;
        gameObject.name = "Vehicle";
    }
    public static VehicleContol getInstance {

        get {

            if (null == mInstance) {

                lock (mLock) {

                    mInstance = MHWidget.addChild<VehicleContol>(RobotTrainerControl.getInstance.getGameObject);
                }
            }
            return mInstance;
        }
    }
    public void start() {

        // The default car lets RobotTrainerControl show the vehicle view before any vehicle bundle
        // has loaded.
        mMainCar = MHWidget.addChildWithPrefab(getGameObject, MHWidget.Instantiate("3D/Vehicle/Vehicle_1")).GetComponent<MainVehicle>();
        if (mMainCar)
            mMainCar.start();
    }
    public void fixedUpdate() {
        if (mMainCar)
            mMainCar.fixedUpdate();
    }
    public void update() {
        if (mMainCar)
            mMainCar.update();
    }
    public void setCarPos(Vector3 _newPos) {

        if (null == mMainCar) {
            return;
        }
        mMainCar.setCarPos(_newPos);
    }
    public void setCarRotation(Vector3 _newRotation) {

        if (null == mMainCar) {
            return;
        }
        mMainCar.setCarRotation(_newRotation);
    }
    public void setWheelRotate(string _wheelRotate) {

        if (null == mMainCar) {
            return;
        }
        mMainCar.setWheelRotate(_wheelRotate);
    }
    public void showVehicleView() {

        if (null == mMainCar) {
            return;
        }
        mMainCar.showVehicleView();
    }
    public void hideVehicleView() {

        if (null == mMainCar) {
            return;
        }
        mMainCar.hideVehicleView();
    }
    public void showThirdCamera(string _cameraType, float _cameraDis) {

        if (null == mMainCar) {
            return;
        }
        mMainCar.showThirdCamera(_cameraType, _cameraDis);
    }
    public void hideThirdCamera() {

        if (null == mMainCar) {
            return;
        }
        mMainCar.hideThirdCamera();
    }
    public void setSmallCamera(string _smallInfo) {

        mMainCar.setSmallCamera(_smallInfo);
    }
    public void releaseRes() {
        if (mMainCar)
            mMainCar.releaseRes();
    }
}
