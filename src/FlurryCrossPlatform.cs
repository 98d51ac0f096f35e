/*
 * Wraps the Android analytics plugin behind a lazily created singleton. The first Instance() call
 * starts a session with the stored key, and all LogEvent overloads go through one method that
 * chooses the plugin call with or without parameters.
 */
using System.Collections.Generic;

using UnityEngine;

public class FlurryCrossPlatform {

	private const string _apiKey = "YOUR_FLURRY_API_KEY";
	private static FlurryCrossPlatform _instance;

	public FlurryCrossPlatform() {
		Debug.Log("#FLURRY START");
		FlurryAndroid.onStartSession(_apiKey, false, false);
	}

	public static FlurryCrossPlatform Instance() {
		if(_instance == null) _instance = new FlurryCrossPlatform();

		return _instance;
	}

	public void LogEvent(string name) {
		LogEvent(name, false, null);
	}

	public void LogEvent(string name, bool timed) {
		LogEvent(name, timed, null);
	}

	/// <summary>
	/// A null dictionary selects the call without parameters. A timed event stays open until
	/// EndTimedEvent is called with the same name.
	/// </summary>
	public void LogEvent(string name, bool timed, Dictionary<string, string> paramsDict) {
		if(paramsDict == null) {
			FlurryAndroid.logEvent(name, timed);
		}
		else {
			FlurryAndroid.logEvent(name, paramsDict, timed);
		}
	}

	public void EndTimedEvent(string name) {
		FlurryAndroid.endTimedEvent(name);
	}

	private void PrintParamsDict(Dictionary<string, string> paramsDict) {
		foreach(KeyValuePair<string, string> kvp in paramsDict) {
			Debug.Log("#FLURRY param key:'" + kvp.Key + "' value:'" + kvp.Value + "'");
		}
	}
}
