// Stand-in for the engine's SphereCollider: a sphere given by center and radius in local space.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		Vector3 centerValue;
		float radiusValue;
		public Vector3 center { get { Fit(); return centerValue; } set { Fit(); centerValue = value; } }
		public float radius { get { Fit(); return radiusValue; } set { Fit(); radiusValue = value; } }

		internal override void FitTo(Bounds b) { centerValue = b.center; radiusValue = Mathf.Max(b.extents.x, Mathf.Max(b.extents.y, b.extents.z)); }
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * 2 * radius; }
		internal override float Volume() { float r = radius; return 4.18879f * r * r * r * ScaleVolume(); }
	}
}
