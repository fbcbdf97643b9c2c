/*
 * A robot body part. Start runs once and moves it to the "BodyObj" layer outside the editor. After
 * attributes are calculated, a quarter of its fullDurable is added to each BodyObj up its attach
 * chain. OnDamage passes hits on to the member's health and stun.
 */
using UnityEngine; using System.Collections; public class BodyObj : GameObj {

	public override void Start()

	{

		if (boolStart) return;

		base.Start();

		if (CrossScene.Instance.state != CrossScene.State.ManEditor)

			gameObject.layer = LayerMask.NameToLayer("BodyObj");
	}

	public override void OnCalculateAll()

	{

		base.OnCalculateAll();


		AddDurableToParent();

	}

	protected virtual void AddDurableToParent()

	{

		AttachObj attach = GetComponent<AttachObj>();

		// Walks up through AttachObj parents and stops at the first ancestor without a BodyObj.
		for (Transform t = attach.parent; t; t = t.GetComponent<AttachObj>().parent)

		{ BodyObj parentBody = t.GetComponent<BodyObj>();

			if (parentBody) { parentBody.AddDurable(fullDurable / 4f);
			}

			else break;

		}

	}

	protected void AddDurable(float d)

	{

		// Raises the maximum and refills durable to it.
		durable = fullDurable += d;

	}

	public virtual bool OnDamage(float d, float damageTimeRate)

	{

		if (boolApart) return false;

		if (member.boolDie) return false;

		if (!member.boolSuper)

		{ member.DamageHP(d, trans.position);

			if (damageTimeRate > 0) {

				// Stun time falls as max health grows, e.g. rate 50 on 200 HP stuns for 0.25.
				bodyMove.Stun(damageTimeRate / member.maxHealth);

			}

		}

		// Reports true when the member's health is at or below zero, even if boolSuper skipped the
		// damage.
		return member.health <= 0;

	}

}
