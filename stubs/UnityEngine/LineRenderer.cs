// Stand-in for the engine's LineRenderer: keeps its points; nothing is drawn.
using System;

namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
	}
}
