// Stand-in for the engine's AudioClip: a named placeholder sound.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}
}
