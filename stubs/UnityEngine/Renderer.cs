// Stand-in for the engine's Renderer: enabled flag, materials (`material` is a per-renderer copy on first
// use) and world bounds from the mesh filter; nothing is drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool useLightProbes;
		Material[] mats = new Material[0];
		[NonSerialized] bool owned;

		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { var a = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; a[0] = value; mats = a; owned = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); owned = false; } }

		public Material material
		{
			get
			{
				if (mats.Length == 0) { mats = new[] { new Material((Shader)null) }; owned = true; }
				return materials[0];
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				if (!owned) { mats = Array.ConvertAll(mats, m => m ? new Material(m) { name = m.name + " (Instance)" } : m); owned = true; }
				return (Material[])mats.Clone();
			}
			set { sharedMaterials = value; }
		}

		// The world box around the mesh's local bounds (its 8 corners through the transform).
		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				if (!f || !f.sharedMesh) return new Bounds(transform.position, Vector3.zero);
				Bounds b = f.sharedMesh.bounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 lo = b.min, hi = b.max;
				var w = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					w.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
				return w;
			}
		}
	}
}
