// Stand-in for the engine's ConstantForce: while enabled, adds its force (world) and relativeForce
// (local) to the object's Rigidbody at each fixed step.
namespace UnityEngine
{
	public class ConstantForce : Behaviour
	{
		public Vector3 force, relativeForce;

		internal void Apply()
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (enabled && body) body.AddForce(force + transform.TransformDirection(relativeForce));
		}
	}
}
