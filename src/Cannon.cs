/*
 * Fires through the base weapon and gives the spawned CannonBall this cannon's body.
 */
using UnityEngine;

public class Cannon : Weapon
{
	public override GameObject Fire (Vector3 pos, Quaternion rot)
	{
		GameObject bullet=base.Fire(pos,rot);
		if(bullet)
			bullet.GetComponent<CannonBall>().body=FindBody();
		return bullet;
	}
}
