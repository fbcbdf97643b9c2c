// Stand-in for the engine's GUIText: keeps its text and colour; nothing is drawn.
namespace UnityEngine
{
	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}
}
