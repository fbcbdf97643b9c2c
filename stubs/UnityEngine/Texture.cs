// Stand-in for the engine's Texture: size and sampling settings are kept; nothing is drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
		public int anisoLevel = 1;
		public TextureWrapMode wrapMode;
	}

	public enum TextureWrapMode { Repeat, Clamp }
}
