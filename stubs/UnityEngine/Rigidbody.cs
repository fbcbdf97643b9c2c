// Stand-in for the engine's Rigidbody: keeps its values and, at each fixed step, turns the forces
// added since the last step into velocity and moves its transform (no gravity, no solver). A body that
// follows its joint is moved by the joint instead, and a force on it acts on the body it follows.
using System;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool isKinematic;
		public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor = Vector3.one;
		public Quaternion inertiaTensorRotation = Quaternion.identity;
		[NonSerialized] Vector3 acceleration;

		public Vector3 position { get { return transform.position; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			Joint joint = GetComponent<Joint>();
			if (joint && joint.Leader) { joint.Leader.AddForce(force, mode); return; }
			switch (mode)
			{
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
		// No torque: the force acts as if at the centre.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		// Pushes away from the explosion, fading to nothing at radius (0 means no limit).
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius)
		{
			Vector3 d = position - explosionPosition;
			float k = radius > 0 ? 1 - d.magnitude / radius : 1;
			if (k > 0) AddForce(d.normalized * force * k);
		}

		// Mass from density times the volume of the colliders this body owns; no volume leaves it unchanged.
		public void SetDensity(float density)
		{
			float volume = 0;
			Bounds all = new Bounds();
			bool any = false;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (c.attachedRigidbody != this) continue;
				volume += c.Volume();
				if (!c.HasShape()) continue;
				if (any) all.Encapsulate(c.bounds); else all = c.bounds;
				any = true;
			}
			if (volume <= 0) return;
			mass = density * volume;
			Vector3 s = all.size;
			inertiaTensor = mass / 12 * new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y);
		}

		internal void Integrate(float dt)
		{
			Vector3 a = acceleration;
			acceleration = Vector3.zero;
			Joint joint = GetComponent<Joint>();
			if (isKinematic || joint && joint.Leader) return;
			angularVelocity = Vector3.zero;
			velocity = (velocity + a * dt) * Mathf.Max(0, 1 - drag * dt);
			transform.position += velocity * dt;
		}
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
}
