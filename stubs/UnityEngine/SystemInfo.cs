// Stand-in for the engine's SystemInfo: reports image effects and render textures as supported.
namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
}
