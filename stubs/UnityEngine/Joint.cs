// Stand-in for the engine's Joint. A non-kinematic body whose joint has a connected body keeps its pose
// relative to that body: the pose is recorded when the joint is linked (made, reconnected or given a
// new anchor or axis), and the anchor stays where it was on the connected body. Physics.Simulate calls
// Follow at each fixed step, from the root outward; no solver beyond that.
using System;

namespace UnityEngine
{
	public class Joint : Component
	{
		Rigidbody connected;
		Vector3 anchorValue, axisValue = Vector3.right;
		// The body's rotation relative to the connected body when linked and now, and the anchor on the connected body.
		internal Quaternion rest, relative;
		Vector3 connectedAnchor;

		public Rigidbody connectedBody { get { return connected; } set { connected = value; Link(); } }
		public Vector3 anchor { get { return anchorValue; } set { anchorValue = value; Link(); } }
		public Vector3 axis { get { return axisValue; } set { axisValue = value; Link(); } }

		internal void Link()
		{
			if (!connected) return;
			Transform t = transform, c = connected.transform;
			rest = relative = Quaternion.Inverse(c.rotation) * t.rotation;
			connectedAnchor = c.InverseTransformPoint(t.TransformPoint(anchorValue));
		}

		// The body this joint's body follows now, or null.
		internal Rigidbody Leader
		{
			get { Rigidbody body = rigidbody; return body && !body.isKinematic && connected && connected.gameObject.activeInHierarchy ? connected : null; }
		}

		// Puts the body at its pose on the connected body, turned by the drive, and gives it the step's velocities.
		internal void Follow(float dt)
		{
			Transform t = transform, c = connected.transform;
			relative = Drive(relative, dt);
			Vector3 oldPosition = t.position;
			Quaternion turn = Quaternion.Inverse(t.rotation);
			t.rotation = c.rotation * relative;
			t.position += c.TransformPoint(connectedAnchor) - t.TransformPoint(anchorValue);
			turn = t.rotation * turn;
			if (turn.w < 0) turn = new Quaternion(-turn.x, -turn.y, -turn.z, -turn.w);
			Vector3 spin = new Vector3(turn.x, turn.y, turn.z);
			float sin = spin.magnitude;
			Rigidbody body = rigidbody;
			body.velocity = (t.position - oldPosition) / dt;
			body.angularVelocity = sin > 1e-6f ? spin / sin * (2 * MathF.Atan2(sin, turn.w) / dt) : Vector3.zero;
		}

		// The rotation relative to the connected body after this step; a plain joint holds it.
		internal virtual Quaternion Drive(Quaternion now, float dt) { return now; }
	}
}
