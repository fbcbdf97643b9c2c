/*
 * Restores point percent of maximum health to a robot in the trigger while its health is below
 * maximum.
 */
using UnityEngine;

public class HealthPickup : Pickup
{
    protected override void Refill(RobotMember focusMember)
    {
        if (focusMember.health < focusMember.maxHealth)
        {
            focusMember.RecoverHP(point / 100f * focusMember.maxHealth);
        }
    }
}
