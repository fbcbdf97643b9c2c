/*
 * Homing missile that picks the nearest enemy once at start. Each physics step it turns 40% toward
 * that enemy, so 90 degrees off becomes 54.
 */
using UnityEngine;

public class Rocket : BulletObj
{
	Transform enemy;
	public override void Start ()
	{
		if(boolStart)
			return;
		base.Start();	
		GetComponent<ConstantForce>().enabled=true;
		enemy=bodyMove.GetNearestEnemy();
	}
	void FixedUpdate()
	{
		if(enemy)
		{
			Quaternion oldRot=trans.rotation;
			Quaternion newRot=Quaternion.LookRotation(enemy.position-trans.position);
			trans.rotation=Quaternion.Slerp(oldRot,newRot,0.4f);
		}
	}
}
