/*
 * Builds the loading scene in code: a tagged main camera carrying a cycling "Loading" label and an
 * ItemShow tip label, then a separate object holding the PreScene loader.
 */
using UnityEngine;

static partial class Scenes
{
	// The loading scene: blinking texts, tips and the loader of CrossScene's next level.
	public static void PreScene()
	{
		var cam = Build.Obj("Main Camera");
		// Unity's Camera.main finds a camera only by this tag.
		cam.tag = "MainCamera";
		Build.Add<Camera>(cam);
		TextMesh loading = Label("LoadingText", cam.transform, new Vector3(0, -1, 5), "Loading");
		Build.Add<LoadingText>(loading.gameObject).texts = new[] { "Loading", "Loading.", "Loading..", "Loading..." };
		Build.Add<ItemShow>(Build.Obj("ItemShow", cam.transform), s =>
		{
			// The tip label hangs under the camera, one unit below the loading text.
			s.text = Label("Tip", cam.transform, new Vector3(0, -2, 5));
			s.tips = new[]
			{
				"Swipe the attack pad to strike in that direction.",
				"Drag the stick or hold W, A, S, D to walk.",
				"Tap the health bar to buy health, power and fuel.",
				"Build a new robot in the lab and give it a hammer.",
				"Weapons and the super attack need fuel.",
			};
		});
		Build.Add<PreScene>(Build.Obj("Loader"));
	}
}
