// Stand-in for the engine's ScriptableObject: a plain object made by CreateInstance.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}
}
