/*
 * A thrust-driven gun that fires only after it has been open longer than needHeatTime. Open stamps
 * the time, and Close resets the warm-up.
 */
using UnityEngine;

public class MachineGun : Thrust
{
	float needHeatTime;
	float openTime;
	bool startFire;
	protected override void TakeEffect ()
	{
		if(!startFire)
		{
			if(Time.time-openTime>needHeatTime)
				startFire=true;
		}
		else
			Fire();
	}
	public override void Open ()
	{
		base.Open ();
		openTime=Time.time;
	}
	public override void Close ()
	{
		base.Close ();
		startFire=false;
	}
	public override GameObject Fire (Vector3 pos, Quaternion rot)
	{
		GameObject bullet=base.Fire(pos,rot);
		if(bullet)
			bullet.GetComponent<BulletObj>().body=FindBody();
		return bullet;
	}
}
