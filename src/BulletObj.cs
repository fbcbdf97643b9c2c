/*
 * A fired projectile that explodes on an unhandled collision or six seconds after starting. The
 * blast passes every nearby BodyObj to the overridable Damage hook, then the projectile strips its
 * own visuals and physics. Contact with another MeleeObj cuts that part instead of exploding.
 */
using UnityEngine;
using System.Collections;

public class BulletObj : MeleeObj 
{ 	
	public RobotMember teamMember;
	public GameObject explosion;
	public GameObject soundPrefab;
	public float damageRange;
	public Transform body;
	public override void Start()
	{
		if(boolStart)
			return;
		base.Start();

		// The int argument cannot bind to the Collider overload, so this starts the timed
		// IEnumerator version.
		StartCoroutine(Explode(6));

		GameObject sound=Instantiate(soundPrefab,trans.position,Quaternion.identity) as GameObject;
		sound.transform.parent=trans;		
		
		if(explosion)
			Destroy(Instantiate(explosion)as GameObject);
	}
	
	IEnumerator Explode(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		// Null only fits the Collider overload, so this runs the real explosion.
		Explode(null);
	}
	public override Transform FindBody ()
	{
		return body;	
	}
	public override void OnSameKindCollide(Collision collisionInfo, GameObj other)
	{}
	protected override  bool OnCollisionEnter(Collision collisionInfo)
	{
		if(!enabled)
			return true;
		// Only contacts that the base class leaves unhandled set off the explosion.
		bool handled= base.OnCollisionEnter(collisionInfo);
		if(!handled)
		{
			Explode(collisionInfo.contacts[0].otherCollider);
		}
		return handled;
	}
	public override bool OnCollide(Collision collisionInfo, GameObj other)
	{
		if(!enabled)
			return false;
		if(!member||member.boolDie)
			return false;
		if(other is MeleeObj)
		{
			MetalCutMetal(collisionInfo,other as MeleeObj);
		}
		else
		return base.OnCollide(collisionInfo,other);
	return false;	
	}
	protected override float GetExternalDamage ()
	{
		return 1;
	}
	protected virtual void Explode(Collider c)
	{		
		if(explosion)
			Instantiate(explosion,transform.position,transform.rotation);
		// The blast reaches every robot part within damageRange.
		foreach(Collider hit in Physics.OverlapSphere(transform.position,damageRange))
		{
			BodyObj bodyObj=hit.GetComponent<BodyObj>();
			if(bodyObj)
				Damage(Vector3.Distance(transform.position,hit.transform.position),hit,bodyObj);
		}
		// Destroy on this component takes effect at the end of the frame, so the lines after it
		// still run.
		GetComponent<MeshRenderer>().enabled=false;
		enabled=false;
			Destroy(gameObject,2);
		Destroy(this);
		if(constantForce)
			Destroy(constantForce);
		Destroy(rigidbody);
		Destroy(collider);       
	}
	protected virtual void Damage(float distance,Collider c,BodyObj bodyObj)
	{}
}
