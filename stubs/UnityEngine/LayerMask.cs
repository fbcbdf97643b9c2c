// Stand-in for the engine's LayerMask: the built-in layer names and the ones the host registers.
using System;

namespace UnityEngine
{
	public static class LayerMask
	{
		internal static readonly string[] names = new string[32];
		static LayerMask() { names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}
}
