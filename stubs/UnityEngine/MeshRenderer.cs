// Stand-in for the engine's MeshRenderer: a Renderer for a MeshFilter's mesh; nothing is drawn.
namespace UnityEngine
{
	public sealed class MeshRenderer : Renderer
	{
	}
}
