// Stand-in for the engine's CapsuleCollider: radius and height along the local axis `direction` (0 x, 1 y, 2 z).
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		Vector3 centerValue;
		float radiusValue, heightValue;
		int directionValue = 1;
		public Vector3 center { get { Fit(); return centerValue; } set { Fit(); centerValue = value; } }
		public float radius { get { Fit(); return radiusValue; } set { Fit(); radiusValue = value; } }
		public float height { get { Fit(); return heightValue; } set { Fit(); heightValue = value; } }
		public int direction { get { Fit(); return directionValue; } set { Fit(); directionValue = value; } }

		internal override void FitTo(Bounds b)
		{
			Vector3 e = b.extents;
			centerValue = b.center;
			heightValue = 2 * e.y;
			radiusValue = Mathf.Max(e.x, e.z);
		}
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = Vector3.one * 2 * radius;
			s[direction] = Mathf.Max(height, 2 * radius);
		}
		internal override float Volume()
		{
			float r = radius, h = Mathf.Max(height - 2 * r, 0);
			return (3.14159f * r * r * h + 4.18879f * r * r * r) * ScaleVolume();
		}
	}
}
