/*
 * Jet part driven by its key. Pressing the key opens it when the robot can move. While open, each
 * physics step spends energyCost times Difficult fuel and pushes the attached rigidbody opposite
 * its forward axis by strength. Releasing the key or running short of fuel closes it, and opening
 * or closing toggles the particle emitter when one exists.
 */
using UnityEngine;

public class Thrust : Weapon
{
    protected GameObject emitter;
    bool boolEnable = false;

    public override void Start()
    {
        if (boolStart) return;
        base.Start();
        if (transform.Find("particle"))
        {
            emitter = transform.Find("particle").gameObject;
        }
        Close();
    }

    public override void OnKeyDown()
    {
        // Movement is checked only on press; FixedUpdate then keeps thrusting until closed.
        if (member.bodyMove.CanMove()) Open();
    }

    public override void OnKeyUp()
    {
        Close();
    }

    void FixedUpdate()
    {
        if (boolEnable)
        {
            if (member.IsEnoughFuel(energyCost * Difficult))
            {
                member.CostFuel(energyCost * Difficult);
                TakeEffect();
            }
            else Close();
        }
    }

    protected virtual void TakeEffect()
    {
        // ForceMode.Force scales by mass and step time, so lighter robots accelerate more.
        collider.attachedRigidbody.AddForce(-strength * trans.TransformDirection(Vector3.forward), ForceMode.Force);
    }

    public virtual void Open()
    {
        boolEnable = true;
        if (emitter) emitter.active = true;
    }

    public virtual void Close()
    {
        boolEnable = false;
        if (emitter) emitter.active = false;
    }
}
