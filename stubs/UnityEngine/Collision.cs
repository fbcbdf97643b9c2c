// Stand-in for the engine's Collision and ContactPoint: what OnCollisionEnter/Stay/Exit receive,
// seen from the receiving side (collider, rigidbody ... are the other side's).
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint[] contacts { get; internal set; }
		// The other body's velocity minus this one's.
		public Vector3 relativeVelocity { get; internal set; }
		// The impulse of the impact: relative velocity times the pair's reduced mass.
		public Vector3 impactForceSum { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		// Points from the other collider towards this one.
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}
}
