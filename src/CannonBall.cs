/*
 * Cannon blast damage is baseDamage*Difficult/(0.1+distance): baseDamage 10 deals 10 at distance
 * 0.9 and 100 at contact.
 */
using UnityEngine;

public class CannonBall : BulletObj
{
	public float heatRate=100f;
	
	
	protected override void Damage (float distance,Collider hitCollider,BodyObj hitBodyObj)
	{
			if(teamMember)
				teamMember.focusEnemy=hitBodyObj.member;
			float damage=baseDamage*Difficult/(0.1f+distance);			
			hitBodyObj.member.OnDamage(hitBodyObj,member,damage,damageTimeRate,Vector3.zero);				
	}
}
