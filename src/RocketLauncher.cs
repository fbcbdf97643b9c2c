/*
 * Fires bulletNum rockets in a fan about the up axis and stops them from colliding with each
 * other. It returns null.
 */
using UnityEngine;

public class RocketLauncher : Weapon
{
	public int bulletNum=3;
	float angleRange=20;
	public override GameObject Fire (Vector3 pos, Quaternion rot)
	{
		Collider[] colliders=new Collider[bulletNum];
		for(int i=0;i< bulletNum;i++)
		{
			// With 3 rockets and 20 degrees, the offsets are -10, about -3.3 and about 3.3
			// degrees.
			Quaternion newRot=rot*Quaternion.AngleAxis(-angleRange/2+(i/(float)bulletNum)*angleRange,Vector3.up);
			GameObject bullet=base.Fire(pos,newRot);
			colliders[i]=bullet.collider;
		}
		
		for(int i=0;i< bulletNum-1;i++)
		for(int j=i+1;j<bulletNum;j++)
			Physics.IgnoreCollision(colliders[i],colliders[j]);
		return null;
	}
}
