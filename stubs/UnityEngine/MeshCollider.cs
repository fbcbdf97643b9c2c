// Stand-in for the engine's MeshCollider: the box of its mesh's bounds; without a mesh it takes no part.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		internal override bool HasShape() { return sharedMesh; }
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			Bounds b = sharedMesh ? sharedMesh.bounds : new Bounds();
			c = b.center; s = b.size;
		}
		internal override float Volume() { Vector3 s = sharedMesh ? sharedMesh.bounds.size : Vector3.zero; return Mathf.Abs(s.x * s.y * s.z) * ScaleVolume(); }
	}
}
