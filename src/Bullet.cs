/*
 * Records its pose each physics step so Explode can restore the pose from before the impact step.
 * It then strips its physics and this script, sticks to a hit rigidbody, and is destroyed after 2
 * s.
 */
using UnityEngine; using System.Collections; public class Bullet : BulletObj {

	Quaternion rot;

	Vector3 pos;

	protected override void Awake()

	{

		base.Awake();

		rot = transform.rotation;

		pos = transform.position;

	}

	public override void Start()

	{

		if (boolStart) return;

		base.Start();

	}

	void FixedUpdate()

	{

		rot = trans.rotation;


		pos = trans.position;

	}

	protected override void Explode(Collider c)

	{

		trans.rotation = rot;

		trans.position = pos;

		Destroy(gameObject, 2);

		Destroy(this);

		Destroy(rigidbody);

		Destroy(collider);

		if (c && c.rigidbody)

			trans.parent = c.transform;

	}

}
