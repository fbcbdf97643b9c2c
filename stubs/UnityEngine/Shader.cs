// Stand-in for the engine's Shader: a named placeholder that is always supported; globals are ignored.
namespace UnityEngine
{
	public sealed class Shader : Object
	{
		public bool isSupported { get { return true; } }

		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { }
	}
}
