// Stand-in for the engine's TextMesh: keeps its text and colour; its MeshRenderer draws nothing.
namespace UnityEngine
{
	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
