using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using System.Globalization;

// 画线方法
public class Line : MHGameObject
{
	/// <summary>
	/// Pool shared by name: if "Line" already exists, this field stays null and spawning throws.
	/// </summary>
	private SpawnPool _spawnPool;
	/// <summary>
	/// The array of the draw that last spawned each instance: a full pool hands the oldest instance
	/// to a newer draw, and the older draw's blink and wait must leave it alone then.
	/// </summary>
	private Dictionary<Transform, object> mSpawnOwner = new Dictionary<Transform, object>();
	private const string mPOOL_NAME = "Line";
	private const string mPRESS_LINE_NAME = "Line_Press";
	private const int mINIT_PRESS_LINE_COUNT = 10;

	private const string mWARNING_LINT_NAME = "Line_Obj";
	private const int mWARNING_LINT_COUNT = 6;

	private const int mLINE_POSITION_COUNT = 2;
	private const float mLINE_Y_OFFSET = 0.15f;
	private const float mSPAWN_INTERVAL = 0.2f;

	private const float mTWINKLE_TIMER = 0.5f;
	private const float mTWINKLE_INTERVAL = 1.0f;


	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void start()
	{
		// Prefab pools are created one after another across frames, so drawing before they all
		// exist fails.
		StartCoroutine (creatSpawnPool (new string[]{ mPRESS_LINE_NAME, mWARNING_LINT_NAME },
			new int[]{ mINIT_PRESS_LINE_COUNT, mWARNING_LINT_COUNT }));
	}

	public IEnumerator creatSpawnPool(string[] _preName, int[] _preCount)
	{
		if (!PoolManager.Pools.ContainsKey (mPOOL_NAME)) 
		{
			_spawnPool = PoolManager.Pools.Create (mPOOL_NAME);

			_spawnPool.group.parent = transform;
			transform.gameObject.name = mPOOL_NAME;
			_spawnPool.group.gameObject.layer = LayerMask.NameToLayer ("3D");
			_spawnPool.group.localPosition = Vector3.zero;
			_spawnPool.group.localRotation = Quaternion.identity;

			for (int i = 0; i < _preName.Length; ++i) 
			{
				PrefabPool _prefabPool = creatPool (_preName [i], _preCount [i]);

				_spawnPool._perPrefabPoolOptions.Add (_prefabPool);
				_spawnPool.CreatePrefabPool (_prefabPool);

				// Waits 0.2 s between prefabs to spread loading cost.
				yield return new WaitForSeconds (mSPAWN_INTERVAL);
			}
		}
	}

	public PrefabPool creatPool(string _preName, int _count)
	{
		PrefabPool _prefabPool = new PrefabPool (Resources.Load<Transform> ("3D/Line/" + _preName));

		_prefabPool.preloadAmount = _count;
		_prefabPool.cullDespawned = false;
		// With FIFO limits, spawning past the count reuses the oldest instance, so a draw needing
		// more than 10 press lines or 6 warning points recycles ones still showing.
		_prefabPool.cullAbove = 0;
		_prefabPool.cullDelay = 1;

		_prefabPool.limitInstances = true;
		_prefabPool.limitAmount = _count;
		_prefabPool.limitFIFO = true;
		_prefabPool.inspectorInstanceConstructor ();

		Resources.UnloadUnusedAssets ();
		return _prefabPool;
	}

	public void drawPressLine(string _json)
	{
		Hashtable _table = MHTool.jsonDecode (_json) as Hashtable;

		drawLine (_table, mPRESS_LINE_NAME, true, false);
	}

	public void drawDisLine(string _json)
	{
		Hashtable _table = MHTool.jsonDecode (_json) as Hashtable;
	}

	public void drawVehicleTail(string _json)
	{
	}

	public void drawWarningPoint(string _json)
	{
		Hashtable _table = MHTool.jsonDecode (_json) as Hashtable;

		drawWarningPoint (_table, mWARNING_LINT_NAME);
	}

	/// <summary>
	/// /*画线*/
	/// </summary>
	/// <param name="_table">Table.</param>
	/// <param name="_preName">Line_Press/Line_Dis/Line_Vehicle.</param>
	/// <param name="_isTwinkle">If set to <c>true</c> is twinkle.</param>
	/// <param name="_isText">If set to <c>true</c> is text.</param>
	public void drawLine(Hashtable _table, string _preName, bool _isTwinkle, bool _isText)
	{
		// Each "lineinfo" is comma separated: 1-2 start x,z, 3-4 end x,z, 5 duration, 6 label, 7
		// colour, 8 width.
		ArrayList _linesArray = _table ["lines"] as ArrayList;

		if (_linesArray != null && _linesArray.Count > 0) 
		{
			LineRenderer[] _spawnerLine = new LineRenderer[_linesArray.Count];
			Transform[] _spawnerGam = null;
			string[] _lineInfo = new string[_linesArray.Count];

			spawner (_preName, ref _spawnerLine, ref _spawnerGam);

			for (int i = 0; i < _linesArray.Count; i++) 
			{
				_lineInfo [i] = (_linesArray [i] as Hashtable) ["lineinfo"].ToString ();

				_spawnerLine [i].positionCount = mLINE_POSITION_COUNT;
				_spawnerLine [i].widthMultiplier = float.Parse (_lineInfo [i].Split (',') [8], CultureInfo.InvariantCulture);

				_spawnerLine [i].material.color = SetColor (int.Parse (_lineInfo [i].Split (',') [7]));
				_spawnerLine [i].SetPositions (
					new Vector3[]{ splicingVector3 (_lineInfo [i].Split (','), 1, 2, mLINE_Y_OFFSET), 
						splicingVector3 (_lineInfo [i].Split (','), 3, 4, mLINE_Y_OFFSET) });

				if (_isText) 
				{
					setLineDis (splicingVector3 (_lineInfo [i].Split (','), 1, 2, mLINE_Y_OFFSET), 
						splicingVector3 (_lineInfo [i].Split (','), 3, 4, mLINE_Y_OFFSET), _spawnerLine [i],
						_lineInfo [i].Split (',') [6]);
				}
			}

			// Only the last entry's duration is used for the whole batch; an empty array draws
			// nothing.
			StartCoroutine (twinkleLine (float.Parse (_lineInfo [_lineInfo.Length - 1].Split (',') [5], CultureInfo.InvariantCulture),
				_spawnerLine, _spawnerGam, _isTwinkle));
		}
	}

	/// <summary>
	///  /*画警示点*/
	/// </summary>
	/// <param name="_table">Table.</param>
	/// <param name="_preName">Line_Obj/DengPao.</param>
	public void drawWarningPoint(Hashtable _table, string _preName)
	{
		// Each "pointinfo": 1-2 x,z, 3 height above ground, 4 lifetime in seconds; the last entry
		// sets the lifetime for all.
		ArrayList _pointArray = _table ["point"] as ArrayList;

		if (_pointArray != null && _pointArray.Count > 0) 
		{
			LineRenderer[] _spawnerLine = null;
			Transform[] _spawnerGam = new Transform[_pointArray.Count];
			string[] _pointInfo = new string[_pointArray.Count];

			spawner (_preName, ref _spawnerLine, ref _spawnerGam);

			for (int i = 0; i < _pointArray.Count; i++) 
			{
				_pointInfo [i] = (_pointArray [i] as Hashtable) ["pointinfo"].ToString ();

				_spawnerGam [i].position = splicingVector3 (_pointInfo [i].Split (','), 1, 2, 
					float.Parse (_pointInfo [i].Split (',') [3], CultureInfo.InvariantCulture));
			}

			StartCoroutine (twinkleLine (float.Parse (_pointInfo [_pointInfo.Length - 1].Split (',') [4], CultureInfo.InvariantCulture),
				_spawnerLine, _spawnerGam, false));
		}
	}

	/// <summary>
	/// 警示点闪烁
	/// </summary>
	/// <param name="_twinkleTimer">Twinkle timer.</param>
	/// <param name="_twinkleLine">Twinkle line.</param>
	/// <param name="_twinkleGam">Twinkle gam.</param>
	/// <param name="_isTwinkle">If set to <c>true</c> is twinkle.</param>
	private IEnumerator twinkleLine(float _twinkleTimer, LineRenderer[] _twinkleLine, Transform[] _twinkleGam, bool _isTwinkle)
	{
		if (_isTwinkle) {
			// Each pass lasts 0.5 s on and 0.5 s off, so the timer counts blinks of one second;
			// 3.5 gives four blinks.
			while (_twinkleTimer > 0) {
				foreach (LineRenderer _lineRenderer in _twinkleLine) {
					if (mSpawnOwner [_lineRenderer.transform] == _twinkleLine) _lineRenderer.enabled = true;
				}

				yield return new WaitForSeconds (mTWINKLE_TIMER);

				foreach (LineRenderer _lineRenderer in _twinkleLine) {
					if (mSpawnOwner [_lineRenderer.transform] == _twinkleLine) _lineRenderer.enabled = false;
				}

				yield return new WaitForSeconds (mTWINKLE_TIMER);
				_twinkleTimer--;
			}
		} else {
			yield return new WaitForSeconds (_twinkleTimer);
		}

		// Objects go back to the pool only after blinking or waiting ends, unless a newer draw took
		// them meanwhile.
		deSpawner (_twinkleLine, _twinkleGam);
	}

	/// <summary>
	/// 设置线的中点位置
	/// </summary>
	/// <param name="_startPos">Start position.</param>
	/// <param name="_endPos">End position.</param>
	/// <param name="_line">Line.</param>
	public void setLineDis(Vector3 _startPos, Vector3 _endPos, LineRenderer _line, string _str)
	{
		Vector3 _direction = (_endPos - _startPos).normalized;
		float _dis = Vector3.Distance (_startPos, _endPos);
		_line.GetComponent<TextMesh> ().text = _str + ":" + string.Format ("{0:F}", _dis) + "m";
		_line.transform.position = _direction * (_dis / 2) + _startPos;
		// Labels lines heading along negative x at 0 degrees and every other direction at -90.
		_line.transform.localRotation = Quaternion.Euler (0, Mathf.Round (_direction.x) == -1 ? 0 : -90, 0);
	}

	/// <summary>
	/// 线颜色 1:红;2:绿;3:蓝 其他
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="_index">Index.</param>
	public Color SetColor(int _index)
	{
		// Indices other than 1 to 3 fall back to red.
		Color _lineColor = Color.red;

		switch (_index) 
		{
			case 1:
				_lineColor = Color.red;
				break;

			case 2:
				_lineColor = Color.green;
				break;

			case 3:
				_lineColor = Color.blue;
				break;
		}

		return _lineColor;
	}

	/// <summary>
	/// 读池子，批量实例化
	/// </summary>
	/// <param name="_preName">Pre name.</param>
	/// <param name="_spawnerLine">Spawner line.</param>
	/// <param name="_spawnerGam">Spawner gam.</param>
	public void spawner(string _preName, ref LineRenderer[] _spawnerLine, ref Transform[] _spawnerGam)
	{
		if (_spawnerLine != null) 
		{
			for (int i = 0; i < _spawnerLine.Length; ++i) 
			{
				_spawnerLine [i] = _spawnPool.Spawn (_preName).GetComponent<LineRenderer> ();
				mSpawnOwner [_spawnerLine [i].transform] = _spawnerLine;
			}
		}

		if (_spawnerGam != null) 
		{
			for (int i = 0; i < _spawnerGam.Length; ++i) 
			{
				_spawnerGam [i] = _spawnPool.Spawn (_preName);
				mSpawnOwner [_spawnerGam [i]] = _spawnerGam;
			}
		}
	}

	/// <summary>
	/// 读池子，批量回收
	/// </summary>
	/// <param name="_despawnerLine">Despawner line.</param>
	/// <param name="_despawnerGam">Despawner gam.</param>
	public void deSpawner(LineRenderer[] _despawnerLine, Transform[] _despawnerGam)
	{
		if (_despawnerLine != null) 
		{
			for (int i = 0; i < _despawnerLine.Length; ++i) 
			{
				if (mSpawnOwner [_despawnerLine [i].transform] == _despawnerLine) _spawnPool.Despawn (_despawnerLine [i].transform);
			}
		}

		if (_despawnerGam != null) 
		{
			for (int i = 0; i < _despawnerGam.Length; ++i) 
			{
				if (mSpawnOwner [_despawnerGam [i]] == _despawnerGam) _spawnPool.Despawn (_despawnerGam [i]);
			}
		}
	}

	/// <summary>
	/// 拼接向量
	/// </summary>
	/// <param name="_str">String.</param>
	/// <param name="_index_X">Index x.</param>
	/// <param name="_index_Z">Index z.</param>
	public Vector3 splicingVector3(string[] _str, int _index_X, int _index_Z, float _offsetY)
	{
		Vector3 _pos = new Vector3 (float.Parse (_str [_index_X], CultureInfo.InvariantCulture), 0,
			float.Parse (_str [_index_Z], CultureInfo.InvariantCulture));

		// Height comes from the ground under x,z plus the offset, not from the data.
		return getRoadRaycastPoint (_pos, _offsetY);
	}

	/// <summary>
	/// 获取点地面射线碰撞点
	/// </summary>
	/// <returns>The road raycast point.</returns>
	/// <param name="_pos">Position.</param>
	private Vector3 getRoadRaycastPoint(Vector3 _pos, float _offsetY)
	{
		Vector3 _point = _pos;
		// Ray from 5 above, length 100; off the ground the point keeps y 0 before the offset.
		_pos.y += 5;

		RaycastHit hit;

		if (Physics.Raycast(_pos, Vector3.down, out hit, 100, 1 << LayerMask.NameToLayer(ProjectConstant.mGROUND_LAYERNAME))) 
		{
			_point = hit.point;
		}

		_point.y += _offsetY;

		return _point;
	}

	public void releaseRes()
	{
		// Blinks and waits still pending would return the objects a second time.
		StopAllCoroutines ();
		_spawnPool.DespawnAll ();

		Resources.UnloadUnusedAssets ();
	}
}
