// Stand-in for the Flurry analytics SDK wrapper: every call is logged and nothing else happens.
using UnityEngine;

public static class KWFlurry
{
	public static void StartSession(string apiKey) { Debug.Log("KWFlurry.StartSession " + apiKey); }
	public static void LogEvent(string eventName) { Debug.Log("KWFlurry.LogEvent " + eventName); }
	public static void LogTimedEvent(string eventName) { Debug.Log("KWFlurry.LogTimedEvent " + eventName); }
	public static void EndTimedEvent(string eventName) { Debug.Log("KWFlurry.EndTimedEvent " + eventName); }
}
