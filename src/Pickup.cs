/*
 * For each physics step a ShoulderObj collider stays inside, Refill runs on its member; subclasses
 * define the effect.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public float point=1f;

    void OnTriggerStay(Collider other)
    {
        ShoulderObj shoulderObj = other.GetComponent<ShoulderObj>();

        if (!shoulderObj) return;

        Refill(shoulderObj.member);
    }

    protected virtual void Refill(RobotMember focusMember)
    {
    }
}
