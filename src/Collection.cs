/*
 * A pickup that finds the player-controlled Blue robot and is pushed toward its leg rigidbody with
 * constant force each physics step. After a one-second grace it goes to the first touched non-AI
 * body part through OnCollect, which destroys it. Subclasses override SetEnemy and OnCollect.
 */
using UnityEngine; using System.Collections; using System.Collections.Generic; public class Collection : MonoBehaviour {

	Rigidbody target;

	Rigidbody rigid;

	float timer;

	public float force = 10f;

	public float chooseRate = 1.0f;
	// Use this for initialization

	void Start()

	{

		rigid = rigidbody;

		timer = Time.time;

		rigid.isKinematic = false;

	}

	public virtual void SetEnemy(RobotMember member) { }

	void FixedUpdate()

	{

		if (!target)

		{ List<RobotMember> members = RobotList.Instance.GetMembers(Team.Blue);


			// The loop does not break, so the last controlled member found becomes the target.
			foreach (RobotMember member in members) { if (member.bodyMove.boolControl)

				{ target = member.bodyMove.legRigid;

				} }

		}

		else {
				rigid.AddForce((target.position - rigid.position).normalized * force);

		}

	}

	void OnCollisionEnter(Collision collisionInfo)

	{

		// Ignores contacts during the first second after Start.
		if (Time.time - timer < 1f) return;

		foreach (ContactPoint cp in collisionInfo.contacts)

		{ BodyObj bo = cp.otherCollider.GetComponent<BodyObj>();

			if (!bo) continue;

			if (bo.member && !bo.member.boolAI) { OnCollect(bo.member); return;

			} }

	}

	protected virtual void OnCollect(RobotMember member)

	{

		Destroy(gameObject);

	}

}
