/*
 * Loads the vehicle and the scene for a road layout: loadRobotObj looks the name up in the robot
 * configuration, loads the vehicle first and only loads the environment from the vehicle's
 * completion callback. Each asset is requested by name from ABResourceControl. When that returns
 * no object, loadWWW reads a local bundle file instead and finishes the same way. mVehicleName,
 * mEnvironmentName, mVehicle and mArea together decide whether a request is a repeat, a
 * replacement or a fresh load. Success and failure are reported to the host through
 * UnityCallPlatform, and releaseRes clears that state so the next request loads from scratch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class EnvironmentControl : MHGameObject {

    static EnvironmentControl mInstance;
    static readonly object mLock = new object();

    /// <summary>
    /// Tells loadWWW where to attach the loaded prefab and what to update; other falls to the
    /// switch default and only runs the callback.
    /// </summary>
    enum prefabType
    {
        vehicle,
        envrionment,
        other,
    }

    GameObject mArea;
    GameObject mVehicle;

    string mEnvironmentName;
    string mVehicleName;
    DataInfo.RobotNode mRobotConfig;
    MeshRenderer mEnvironmentTerrain;

    //第一加载失败
    bool mFirstLoadFail = true;
    prefabType mPrefabType = prefabType.other;

    void Awake() {

        mInstance = this;
        gameObject.name = "Environment";
    }
    /// <summary>
    /// Created on first use as a child of the RobotTrainerControl object; Awake then records the
    /// instance.
    /// </summary>
    public static EnvironmentControl getInstance {

        get {

            if (null == mInstance) {

                lock (mLock) {
                    mInstance = MHWidget.addChild<EnvironmentControl>(RobotTrainerControl.getInstance.getGameObject);
                }
            }
            return mInstance;
        }
    }
    public void start() {
    }
    public void fixedUpdate() {
    }
    public void update() {
    }
    //根据路况加载车辆与环境
    public void loadRobotObj(string _robotInfo) {
        //格式错误返回
        if (string.IsNullOrEmpty(_robotInfo)) {


            Debug.LogError("场景名字格式不对：" + _robotInfo);
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            return;
        }

        //配置文件为小写
        string _environmentName = _robotInfo.ToLower();

        // When no configuration has been downloaded yet, the bundled Json/json_robot resource is
        // decoded and stored, so later calls reuse it.
        if (null == DataControl.getInstance.mJSON_ROBOT) {

            Debug.LogError("没有网络，读取本地配置文件！！！");
            DataControl.getInstance.mJSON_ROBOT = MHTool.jsonDecode(MHResourceCache.getInstance.readToString("Json/json_robot")) as Hashtable;
        }

        //工作路况如果不在配置文件内直接返回
        if (!DataControl.getInstance.mJSON_ROBOT.ContainsKey(_environmentName)) {

            Debug.LogError("配置文件不存在这个场景：" + _environmentName);
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            return;
        }
        // mRobotConfig is set before either load starts, because loadEnvironment and loadWWW pass
        // it to MainUI.initMap.
        mRobotConfig = new DataInfo.RobotNode(DataControl.getInstance.mJSON_ROBOT[_environmentName] as Hashtable);
        //判断车辆是否存在
        string _vehicleName = mRobotConfig.mVehicleName.ToLower();
        if (string.IsNullOrEmpty(_vehicleName)) {

            Debug.LogError("配置文件不存在这个车辆：" + _vehicleName);
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            return;
        }

        // The environment is loaded only from the vehicle's callback, so a vehicle that fails to
        // load also stops the scene load. loadWWW does not run the callback on its failure paths.
        loadVehicle(_vehicleName, () => {

            loadEnvironment(_environmentName);
        });
    }
    //创建环境
    public void loadEnvironment(string _environmentName) {

        Debug.LogError("加载场景：" + _environmentName);

        // The same scene that is still present is skipped. If the name matches but mArea was
        // destroyed, the scene is loaded again.
        if (mEnvironmentName == _environmentName && mArea != null) {

            Debug.LogError("重复加载场景：" + _environmentName);
            return;
        }

        if (mEnvironmentName != _environmentName && mArea != null) {

            DestroyImmediate(mArea);
            mArea = null;
        }

        // A null object in the second callback means the bundle could not be provided, and the
        // local-file path in loadWWW takes over.
        ABResourceControl.getInstance.loadSingleAssetBundleResByName(_environmentName,
            () => { },
            (GameObject _gameObject) => {

                if (_gameObject) {

                    mArea = MHWidget.addChildWithPrefab(getGameObject, MHWidget.Instantiate(_gameObject));

                    MHDebug.LogError("OSS*Environment");
                    MainUI.getInstance.setMask(false);

                    mEnvironmentTerrain = getTerrainMesh(mArea);
                    MainUI.getInstance.showMipMapUI();
                    MainUI.getInstance.initMap(mEnvironmentTerrain, mRobotConfig);

                    getBianHaoInfo(mArea);

                    UnityCallPlatform.getInstance().unityLoadEnvironmentCompleted();

                    // The name is recorded only after a successful load, so a failed load never
                    // blocks a later retry of the same name.
                    mEnvironmentName = _environmentName;
                    mFirstLoadFail = true;
                }
                else {

                    StartCoroutine(loadWWW(_environmentName, prefabType.envrionment,()=> { }));
                    MHDebug.LogError("LOCAL*Environment");
                }
            });
    }
    //创建车辆
    public void loadVehicle(string _vehicleName,Action _action) {

        Debug.LogError("加载车辆：" + _vehicleName);
        //销毁之前用过的车
        if (mVehicle != null) {

            if (mVehicleName != _vehicleName) {

                DestroyImmediate(mVehicle);
                mVehicle = null;
            }
            else {

                Debug.LogError("重复加载车辆：" + _vehicleName);

                if (_action != null) {

                    _action();
                }
                return;
            }
        }

        // The first callback is used here to show the mask. loadEnvironment later hides the mask
        // when the scene is ready.
        ABResourceControl.getInstance.loadSingleAssetBundleResByName(_vehicleName,
            () => {
                //打开遮罩
                MainUI.getInstance.setMask(true);
            },
            (GameObject _gameObject) => {

                if (_gameObject) {

                    mVehicle = MHWidget.addChildWithPrefab(VehicleContol.getInstance.getGameObject, MHWidget.Instantiate(_gameObject));
                    MHDebug.LogError("OSS*VEHICLE");
                    mVehicleName = _vehicleName;

                    // The new vehicle replaces VehicleContol.mMainCar (the start-up car goes), and
                    // then receives the per-frame updates.
                    if (VehicleContol.getInstance.mMainCar) DestroyImmediate(VehicleContol.getInstance.mMainCar.getGameObject);
                    VehicleContol.getInstance.mMainCar = mVehicle.GetComponent<MainVehicle>();
                    VehicleContol.getInstance.mMainCar.start();

                    if (_action != null) {
                        _action();
                    }
                }
                else {

                    StartCoroutine(loadWWW(_vehicleName, prefabType.vehicle,_action));
                    MHDebug.LogError("LOCAL*VEHICLE");
                }
            });
    }
    /// <summary>
    /// Clearing both names and objects makes the next loadRobotObj a full fresh load.
    /// StopAllCoroutines also ends any loadWWW still running.
    /// </summary>
    public void releaseRes() {

        DestroyImmediate(mVehicle);
        DestroyImmediate(mArea);

        mArea = null;
        mVehicle = null;
        mVehicleName = null;
        mEnvironmentName = null;
        mEnvironmentTerrain = null;

        Resources.UnloadUnusedAssets();
        StopAllCoroutines();
        Caching.ClearCache();

        System.GC.Collect();
    }

    /// <summary>
    /// 协程通过文件读取本地车辆、场景资源
    /// </summary>
    /// <param name="_abName">资源名</param>
    /// <param name="_prefabType">车辆、场景？</param>
    /// <param name="_action">回调</param>
    IEnumerator loadWWW(string _abName, prefabType _prefabType, Action _action) {


        // Example: a bundle named abc resolves to mNATIVE_PATH followed by abc.unity3d. The asset
        // inside is loaded under that same name.
        string _url = MHConstant.mNATIVE_PATH + _abName + ".unity3d";
        GameObject obj = null;

        //读取本地文件
        if (!System.IO.File.Exists(_url)) {

            mFirstLoadFail = false;
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
            MainUI.getInstance.setMask(true);
            MHDebug.LogError("LOCAL_FILE文件不存在！！！");

            yield break;
        }
        // The local path is read through UnityWebRequest.GetAssetBundle. The using block disposes
        // the request after the bundle is read.
        using (UnityWebRequest request = UnityWebRequest.GetAssetBundle(_url)) {

            yield return request.SendWebRequest();

            // An error string alone does not end the coroutine; a network or HTTP error reports the
            // failure to the host, like a missing file.
            if(!string.IsNullOrEmpty(request.error)) {

                if(request.isNetworkError || request.isHttpError) {

                    mFirstLoadFail = false;
                    UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();
                    MHDebug.LogError("LOCAL_WEB文件不存在！！！");
                    MainUI.getInstance.setMask(true);
                    yield break;
                }
            }

            AssetBundle assetbundle = DownloadHandlerAssetBundle.GetContent(request);

            AssetBundleRequest bundleRequest = assetbundle.LoadAssetAsync(_abName);

            obj = bundleRequest.asset as GameObject;
          
            // Unload(false) frees the bundle but keeps obj, which was already loaded from it,
            // usable for Instantiate below.
            assetbundle.Unload(false);
        }

        if (obj != null) {

            // A DLFixShader is added to the loaded prefab only if it lacks one.
            if (null == obj.GetComponent<DLFixShader>()) {
                obj.AddComponent<DLFixShader>();
            }
            
            switch (_prefabType) {

                // Repeats the success steps of the scene callback in loadEnvironment, including
                // recording the name and setting mFirstLoadFail back to true.
                case prefabType.envrionment:
                    
                    mArea = MHWidget.addChildWithPrefab(getGameObject,GameObject.Instantiate(obj));
                    MainUI.getInstance.setMask(false);

                    mEnvironmentTerrain = getTerrainMesh(mArea);
                    MainUI.getInstance.showMipMapUI();
                    MainUI.getInstance.initMap(mEnvironmentTerrain, mRobotConfig);

                    getBianHaoInfo(mArea);

                    UnityCallPlatform.getInstance().unityLoadEnvironmentCompleted();

                    mEnvironmentName = _abName;
                    mFirstLoadFail = true;
                    break;

                // Repeats the vehicle success steps of loadVehicle: the new car replaces
                // VehicleContol.mMainCar and is started.
                case prefabType.vehicle:
                    
                    mVehicle = MHWidget.addChildWithPrefab(VehicleContol.getInstance.getGameObject, MHWidget.Instantiate(obj));
                    mVehicleName = _abName;

                    if (VehicleContol.getInstance.mMainCar) DestroyImmediate(VehicleContol.getInstance.mMainCar.getGameObject);
                    VehicleContol.getInstance.mMainCar = mVehicle.GetComponent<MainVehicle>();
                    VehicleContol.getInstance.mMainCar.start();                   
                    break;

                default: break;
            }

            if (_action != null) {
                _action();
            }
        }
        else {

            mFirstLoadFail = false;
            MHDebug.LogError("LOCAL加载场景实例化失败！！！");
            UnityCallPlatform.getInstance().unityFirstLoadEnvironmentFail();

            yield break;
        }
        Debug.LogErrorFormat("LOCAL加载{0}{1}", _abName == null ? "未知" : _abName, mFirstLoadFail ? "成功" : "失败");
    }
    /// <summary>
    /// Searches every descendant, inactive ones included. A child named SHYHJX_dingpeng supplies
    /// its MeshRenderer to ProjectConstant.mEnvironmentDingPeng, and when several match, the last
    /// one wins.
    /// </summary>
    public MeshRenderer getTerrainMesh(GameObject _terrain) {

        MeshRenderer ret = null;
        Transform[] ts = _terrain.GetComponentsInChildren<Transform>(true);
        foreach (Transform item in ts) {

            if(item.name == "SHYHJX_dingpeng") {

                ProjectConstant.mEnvironmentDingPeng = item.GetComponent<MeshRenderer>();
            }
        }

        return ret;
    }
    /// <summary>
    /// Registers each descendant on the ground layer whose name contains a dash, for example 3-2,
    /// with a new LineSet in RobotTrainerControl.mBianHao keyed by that name. The LineController
    /// commands later address lines by that key, and an object with a repeated name replaces the
    /// earlier entry.
    /// </summary>
    public void getBianHaoInfo(GameObject _gameObject) {
        Transform[] ts = _gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform item in ts) {

            if (LayerMask.LayerToName(item.gameObject.layer) == ProjectConstant.mGROUND_LAYERNAME
                && item.name.Contains("-")) {

                RobotTrainerControl.getInstance.mBianHao[item.name] = item.gameObject.AddComponent<LineSet>();
            }
        }
    }
}
