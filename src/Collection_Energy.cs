/*
 * On pickup adds percent of maxFuel (half by default), then destroys itself.
 */
using UnityEngine; using System.Collections; public class Collection_Energy : Collection {

	public float percent = 0.5f;

	protected override void OnCollect(RobotMember member)

	{

		member.fuel += member.maxFuel * percent;

		base.OnCollect(member);

	}

}
