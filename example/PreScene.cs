using UnityEngine;

static partial class Scenes
{
	// The loading scene: blinking texts, tips and the loader of CrossScene's next level.
	public static void PreScene()
	{
		var cam = Build.Obj("Main Camera");
		cam.tag = "MainCamera";
		Build.Add<Camera>(cam);
		Build.Add<PreScene>(Build.Obj("Loader"));
	}
}
