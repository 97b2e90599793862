/*
 * A scene-persistent singleton that sets up the app once and then drives polling. Awake keeps the
 * first instance and destroys later ones, and getInstance creates one on demand. Start applies
 * frame and screen settings and initialises the data, asset and main-scene controllers, and Update
 * forwards each frame to the timer and network controllers. The remaining methods pass connection
 * requests straight through to NetWorkControl and hold session and user data across scenes.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameController : MHGameObject {

	private static GameController mGameController = null;

	[HideInInspector]
	public string mSession;

	[HideInInspector]
	public Hashtable mUserInfo;

	private com.cysato.game.balala3d.protoc.UserCommand mPriUserCommand;

	[HideInInspector]
	public com.cysato.game.balala3d.protoc.UserCommand mUserCommand
	{
		set
		{
			// Write-once: null is ignored, and after the first non-null value is stored later
			// assignments are silently dropped.
			if (value != null && mPriUserCommand == null)
			{
				mPriUserCommand = value;
			}
		}
		get
		{
			return mPriUserCommand;
		}
	}

	[HideInInspector]
	public object mHeader;
	[HideInInspector]
	public WindOfTeam.Pack.ResponseHead mScutResponseHead;

	[HideInInspector]
	public bool mIsInitCompleted = false;

	//在原名称之前添加new 屏蔽弹出脚本名称和静态变量名重名的异常
	new void Awake()
	{
		if (mGameController != null)
		{
			// Any later instance destroys its own GameObject, so the first stays the only
			// instance.
			Destroy(getGameObject);
		}else
		{
			DontDestroyOnLoad(getGameObject);
			mGameController = this;
		}
	}

	//在原名称之前添加new 屏蔽弹出脚本名称和静态变量名重名的异常
	public static new GameController getInstance
	{
		get
		{
			if (mGameController == null)
			{
				// AddComponent runs Awake at once on this active object, and that Awake sets
				// mGameController, so the value returned below is not null.
				GameObject _gameObject = new GameObject ();
				_gameObject.name = "GameController";
				_gameObject.AddComponent<GameController> ();
			}
			return mGameController;
		}
	}

	// Use this for initialization
	void Start () {

		//关闭日志打印
		Debug.unityLogger.logEnabled = false;

		//屏幕不休眠
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		//解决帧率受限于显示屏刷新频率的问题
		QualitySettings.vSyncCount = 0;
		// vSyncCount 0 is needed for targetFrameRate to take effect, since Unity ignores the
		// target while vsync is on.
		Application.targetFrameRate = 60;
		
		//游戏初始化处理
		mIsInitCompleted = false;
		// Setup runs once in Start; MainScene is started last, only if its instance exists, after
		// data and asset setup.
		DataControl.getInstance.init ();
		MHTool.setFullScreen ();
		ABResourceControl.getInstance.init ();
		//如果有游戏主入口逻辑则启动
		if (MainScene.getInstance != null)
		{
			MainScene.getInstance.start ();
		}
	}

	// Update is called once per frame
	void Update () {
		listenMessage ();
	}

	//主线程执行
	public void listenMessage()
	{
		// Both controllers are polled every frame from Update on the main thread, timers first.
		TimerController.getInstance.listenMessage ();
		NetWorkControl.getInstance.listenMessage ();
	}

	public void addHttpRequest(HttpRequest _request)
	{
		NetWorkControl.getInstance.addHttpRequest (_request);
	}

	public void stopAllHttpRequest()
	{
		NetWorkControl.getInstance.stopAllHttpRequest ();
	}

	//UDP 通信
	public void addUDPConnect(UDPConnect _udpConnect)
	{
		NetWorkControl.getInstance.addUDPConnect (_udpConnect);
	}

	//UDP通信
	public void stopUDPConnect(UDPConnect _udpConnect)
	{
		NetWorkControl.getInstance.stopUDPConnect (_udpConnect);
	}

	//UDP通信
	public void stopAllUDPConnect()
	{
		NetWorkControl.getInstance.stopAllUDPConnect ();
	}

	//Socket 通信
	public void addSocketConnect(SocketConnect _socketConnect)
	{
		NetWorkControl.getInstance.addSocketConnect (_socketConnect);
	}

	//Socket通信
	public void stopSocketConnect(SocketConnect _socketConnect)
	{
		NetWorkControl.getInstance.stopSocketConnect (_socketConnect);
	}

	//Socket通信
	public void stopAllSocketConnect()
	{
		NetWorkControl.getInstance.stopAllSocketConnect ();
	}

	#region Com 通信
	public void addComConnect(ComConnect _ComConnect)
	{
		NetWorkControl.getInstance.addComConnect (_ComConnect);
	}
	
	//Com通信
	public void stopComConnect(ComConnect _ComConnect)
	{
		NetWorkControl.getInstance.stopComConnect (_ComConnect);
	}
	
	//Com通信
	public void stopAllComConnect()
	{
		NetWorkControl.getInstance.stopAllComConnect ();
	}
	#endregion

	//当http请求异常时
	public void httpRequestErorr(HttpRequest _httpRequest , int _type , String _result="")
	{
	}

	public void releaseRes()
	{
		//清理定时任务
		TimerController.getInstance.removeAllTimerTask ();
		//清理所有的http正在执行的请求
		stopAllHttpRequest ();
		// Timers and HTTP requests are cleared, but UDP, socket and serial connections are left to
		// their own stop methods.
		mSession = null;
	}
}
