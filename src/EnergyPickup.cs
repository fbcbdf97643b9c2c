/*
 * Adds point percent of both max fuel and max power when either is below its max, e.g. point 20
 * with maxFuel 100 adds 20 fuel.
 */
using UnityEngine; using System.Collections; public class EnergyPickup : Pickup {

	protected override void Refill(RobotMember focusMember)

	{

		if (focusMember.fuel < focusMember.maxFuel || focusMember.power < focusMember.maxPower)

		{

			focusMember.fuel += point / 100f * focusMember.maxFuel;

			focusMember.power += point / 100f * focusMember.maxPower;

		}

	}

}
