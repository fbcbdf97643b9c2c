// Stand-in for the engine's BoxCollider: a box given by center and size in local space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 centerValue, sizeValue;
		public Vector3 center { get { Fit(); return centerValue; } set { Fit(); centerValue = value; } }
		public Vector3 size { get { Fit(); return sizeValue; } set { Fit(); sizeValue = value; } }

		internal override void FitTo(Bounds b) { centerValue = b.center; sizeValue = b.size; }
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
		internal override float Volume() { Vector3 s = size; return Mathf.Abs(s.x * s.y * s.z) * ScaleVolume(); }
	}
}
