/*
 * Pushes each rigidbody whose collider stays in this trigger away from this object's position,
 * every physics step.
 */
using UnityEngine;

public class ForceWave : MonoBehaviour {
	private Transform trans;

	public float force = 10.0f;
	public float radius = 10.0f;

	void Start() {
		trans = transform;
	}

	void OnTriggerStay(Collider other) {
		if (other.attachedRigidbody) {
			other.attachedRigidbody.AddExplosionForce(force, trans.position, radius);
		}
	}
}
