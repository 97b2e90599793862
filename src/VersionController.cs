/*
 * Reads and writes a version JSON with an OSS object and a History array, each entry holding a
 * Version. A missing file gives an empty string, empty table or empty list; creat builds the
 * initial document with one version in both places, and writeJson replaces the OSS version and
 * appends a history entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json.Linq;

public class VersionController
{
	public VersionController()
	{
	}

	public static string getJson(string _jsonPath)
	{
		string _json = string.Empty;

		if (File.Exists (_jsonPath)) 
		{
			_json = File.ReadAllText (_jsonPath, System.Text.Encoding.UTF8);
		}

		return _json;
	}

	public static Hashtable returnHashtable(string _jsonPath)
	{
		Hashtable _hashtable = new Hashtable ();

		if (File.Exists (_jsonPath))
		{
			// If the text does not decode to a Hashtable, the as cast returns null rather than the
			// empty table.
			_hashtable = MHTool.jsonDecode (getJson (_jsonPath)) as Hashtable;
		}

		return _hashtable;
	}

	public static List<int> returnVersion(string _jsonPath, string _key)
	{
		List<int> _version = new List<int> ();

		if (File.Exists (_jsonPath))
		{
			switch (_key) 
			{
				case "OSS":
					_version.Add (int.Parse ((returnHashtable (_jsonPath) [_key] as
						Hashtable) ["Version"].ToString ()));
				break;

				case "History":
					ArrayList _array = returnHashtable (_jsonPath) [_key] as ArrayList;

					for (int i = 0; i < _array.Count; ++i) {
						_version.Add (int.Parse ((_array [i] as Hashtable) ["Version"].ToString ()));
					}
				break;

				default:
				break;
			}
		}

		return _version;
	}

	public static string writeJson(string _jsonText, string _ossVersion, string _historyVersion)
	{
		JObject _jobject = JObject.Parse (_jsonText);
		JObject OSS = (JObject)_jobject ["OSS"];

		// Versions are stored as JSON strings, and returnVersion parses them with int.Parse, so
		// they must be integer text.
		OSS ["Version"] = _ossVersion;

		JArray History = (JArray)_jobject ["History"];

		History.Add (new JObject (new JProperty ("Version", _historyVersion)));

		return _jobject.ToString ();
	}

	public static string creat(string _tempVertion)
	{
		JObject _jobject = new JObject ();

		JArray _history = new JArray ();
		JObject _historyVersion = new JObject ();
		_historyVersion.Add ("Version", _tempVertion);
		_history.Add (_historyVersion);

		_jobject.Add ("History", _history);

		JObject _oss = new JObject ();
		_oss.Add ("Version", _tempVertion);

		_jobject.Add ("OSS", _oss);

		return _jobject.ToString ();
	}
}
