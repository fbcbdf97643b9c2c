using UnityEngine;
using System.Collections;

// The loading scene's script: after one frame showing the loading text and a tip, it loads the
// level that CrossScene.LoadLevelAdditive asked for.
public class PreScene : MonoBehaviour
{
	IEnumerator Start()
	{
		yield return null;
		Application.LoadLevel(CrossScene.Instance.nextLevelName);
	}
}
