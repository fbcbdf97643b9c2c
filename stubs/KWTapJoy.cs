// Stand-in for the TapJoy offers SDK wrapper: Init is logged; points are credited only when
// something (a test) calls tapJoyDelegate, as the SDK would after a finished offer.
using UnityEngine;

public static class KWTapJoy
{
	public static KWTapJoyCallback tapJoyDelegate;
	public static void Init(string appId, string secretKey) { Debug.Log("KWTapJoy.Init " + appId); }
}
