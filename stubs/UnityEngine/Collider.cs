// Stand-in for the engine's Collider: a shape whose world bounds (an axis-aligned box) are what the
// stand-in physics raycasts against and overlaps (see Physics).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material;
		// Set once the shape was fitted to the object's mesh, as the engine does when the collider is added.
		bool fitted;

		// The Rigidbody on this object or on the nearest ancestor.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r) return r;
				}
				return null;
			}
		}

		// The 8 corners of the local box through the transform.
		public Bounds bounds
		{
			get
			{
				Vector3 c, s;
				LocalBox(out c, out s);
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(c + 0.5f * new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z)));
				return b;
			}
		}

		internal virtual bool HasShape() { return true; }
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = size = Vector3.zero; }
		internal virtual float Volume() { return 0; }
		internal float ScaleVolume() { Vector3 s = transform.lossyScale; return Mathf.Abs(s.x * s.y * s.z); }

		// Fits the shape to the bounds of the object's mesh on first use (a unit shape without one).
		protected void Fit()
		{
			if (fitted) return;
			fitted = true;
			MeshFilter f = GetComponent<MeshFilter>();
			FitTo(f && f.sharedMesh ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one));
		}
		internal virtual void FitTo(Bounds b) { }
	}
}
