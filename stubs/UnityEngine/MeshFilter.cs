// Stand-in for the engine's MeshFilter: holds the mesh; `mesh` makes this filter its own copy on first use.
using System;

namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] bool owned;

		public Mesh sharedMesh { get { return shared; } set { shared = value; owned = false; } }
		public Mesh mesh
		{
			get
			{
				if (!owned)
				{
					Mesh m = shared ? Instantiate(shared) : new Mesh();
					if (shared) m.name = shared.name + " Instance";
					shared = m;
					owned = true;
				}
				return shared;
			}
			set { shared = value; owned = true; }
		}
	}
}
