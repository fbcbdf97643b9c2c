// Stand-in for the engine's Screen: the size of the host's virtual screen in pixels.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 960, height = 640;
	}
}
