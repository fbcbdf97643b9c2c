// Stand-in for the ChartBoost ads SDK wrapper: every call is logged and no ad is shown.
using UnityEngine;

public static class KWChartBoost
{
	public static void Init(string appId, string appSignature) { Debug.Log("KWChartBoost.Init " + appId); }
	public static void ShowInterstitial(string location) { Debug.Log("KWChartBoost.ShowInterstitial " + location); }
}
