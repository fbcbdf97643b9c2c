/*
 * SetEnemy stores 80% of that member's maxHealth; collecting heals the collector by the stored
 * amount.
 */
using UnityEngine; using System.Collections; public class Collection_HP : Collection {

	float hp;

	public override void SetEnemy(RobotMember member)

	{

		base.SetEnemy(member);

		hp = member.maxHealth * 0.8f;

	}

	protected override void OnCollect(RobotMember member)

	{

		member.RecoverHP(hp);

		base.OnCollect(member);

	}

}
