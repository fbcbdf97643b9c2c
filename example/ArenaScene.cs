using UnityEngine;

static partial class Scenes
{
	public static void Arena()
	{
	}
}
