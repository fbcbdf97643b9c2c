/*
 * Contact weapon part. A collision must pass a cooldown check, a damage-rate check and an alive
 * check. A hit on a body part is then resolved one physics step later into health damage, cuts,
 * effects, camera shake and combo counting, scaled by the animation set through SetCanDamage. When
 * two weapons meet, the one with the higher Difficult cuts the other.
 */
using UnityEngine;
using System.Collections;

public class MeleeObj : GameObj
{	
	public float baseDamage;	
	public float baseBreakRate;
	public float shieldBreakRate;
	float needCoolDownTime=0.5f;
	float pushRate=0.05f;
    public float damageTimeRate=50;
	public GameObject trial2;
	public GameObject bodySound;
	public GameObject metalSound;
	public GameObject shieldSound;
	public GameObject breakSound;
	protected Transform cam;	
	protected float lastHitTime;
	GameObject trail;	
	TimeAnim focusAnim;

	public override void Start()
	{
		if(boolStart)
			return;
		base.Start ();		
		cam=CommonPrefabs.Instance.cameraMain.transform;
		if(CrossScene.Instance.state!=CrossScene.State.ManEditor)
		{
			gameObject.layer=LayerMask.NameToLayer("MeleeObj");

			// Outside the editor, each sound prefab is instantiated once and the copy is destroyed
			// straight away.
			Destroy(Instantiate(bodySound)as GameObject);
			Destroy(Instantiate(metalSound)as GameObject);
			Destroy(Instantiate(shieldSound)as GameObject);
			Destroy(Instantiate(breakSound)as GameObject);					
		}
		else
		{
			GetComponent<AttachObj>().boolAttachble=false;		
		}
	}
	public override void OnCalculateAll ()
	{
		base.OnCalculateAll ();		
		m_member.melees.Add(this);
	}
	public void SetCanDamage(TimeAnim a)
	{
		focusAnim=a;
	}
	protected void Shock(Vector3 pos)
	{		
		HitParticle h = PoolManager<HitParticle>.Instance.Pull();
		if (h == null)
		{
			h = Instantiate(CommonPrefabs.Instance.hitEffect) as HitParticle;
		}		
		h.transform.position = pos;
		// Hit sparks turn red for any team but Blue.
		if (member.team!= Team.Blue)
        {
            h.GetComponent<ParticleSystem>().startColor = Color.red;
		}
		StartCoroutine(h.CoroutineDisable(1));
	}
    public void ShowTrail()
    {
		if(trail)
			Destroy(trail);
		// Places the trail at the far end of the mesh along local z.
		Vector3 trailPos=trans.TransformPoint(new Vector3(0,0,GetComponent<MeshFilter>().mesh.bounds.size.z));
		trail=Instantiate(trial2,trailPos ,Quaternion.identity) as GameObject;		
		trail.transform.parent=trans;			
	}
	
	public void HideTrial()
	{
		if(trail)
		{
			// Emission stops first and the object goes half a second later, so live particles can
			// fade.
			trail.GetComponent<ParticleSystem>().enableEmission=false;
			Destroy(trail,0.5f);
		}
	}
	protected virtual float GetExternalDamage()
	{
		// Without an animation from SetCanDamage the rate is 0, which blocks every hit in
		// OnCollide.
		return focusAnim!=null? focusAnim.GetDamageRate():0;
	}
	public override bool OnCollide(Collision collisionInfo, GameObj other)
	{						
		//time
		if(!enabled)
			return false;
		// Hits closer than 0.5 seconds apart are ignored.
		if(Time.time-lastHitTime<needCoolDownTime)
			return false;
		//damage
		if(GetExternalDamage()<=0)
			return false;				
		//alive
		if(!member ||member.boolDie)
			return false;		
		
		Vector3 hitPoint=collisionInfo.contacts[0].point;
		BodyObj bodyObj=other as BodyObj;
		
		if(bodyObj)
		{	
			Transform ap=FindBody();
			if(!ap) 
				return false;
			RobotMember otherMember=other.member;

			// Stamping the time before the coroutine starts stops a second contact from scheduling
			// another hit.
			lastHitTime=Time.time;
			StartCoroutine(HitBody(collisionInfo,hitPoint,bodyObj,otherMember));
			return true;
		}
		
		BreakableItem breakItem=other as BreakableItem;
		if(breakItem)
		{
			breakItem.Hit();
			lastHitTime=Time.time;
		}			
		return false;	
	}
	protected IEnumerator HitBody(Collision collisionInfo,Vector3 hitPoint,BodyObj hitBodyObj,RobotMember otherMember)
	{		
		yield return new WaitForFixedUpdate();
		// With impact force 50, Difficult 1 and damage rate 1, rate is 2; with baseDamage 5,
		// damage is 30.
		float rate=0.04f*collisionInfo.impactForceSum.magnitude*Difficult*GetExternalDamage();
		float damage=rate*baseDamage*3f;
		MeleeDamageEffect(hitPoint,hitBodyObj.objtype);
		// The push points against the impact at 5% of its force and drives the local player's
		// camera shake.
		Vector3 push=-collisionInfo.impactForceSum*pushRate;		
		if(RobotUI.Instance && RobotUI.Instance.member==member)
			SmoothCamera.Instance.Shake(push);						
		if(!otherMember.boolDie)
			member.focusEnemy=otherMember;	
		// Shields take no health damage, only a cut scaled by shieldBreakRate.
		if(hitBodyObj.objtype!=GameObjType.Shield)					
		{	
			if(!otherMember.boolDie)
			{
				hitBodyObj.member.OnDamage(hitBodyObj,member,damage,rate*damageTimeRate,push);								
				// The combo counts only hits made by the locally shown robot, and not hits from
				// bullets.
				if(RobotUI.Instance && RobotUI.Instance.member==member&& objtype!=GameObjType.Bullet)
					Combo.Instance.Add();	
			}
			if(baseBreakRate>0)
				hitBodyObj.OnCut(baseBreakRate*rate,Vector3.Cross(collisionInfo.relativeVelocity,trans.localToWorldMatrix.MultiplyVector(Vector3.forward)));						
		}	
		else
		{
			hitBodyObj.OnCut(shieldBreakRate*rate,Vector3.Cross(collisionInfo.relativeVelocity,trans.localToWorldMatrix.MultiplyVector(Vector3.forward)));
		}	
	}
	public virtual void MeleeDamageEffect(Vector3 pos,GameObjType hittype)
	{				
        Shock(pos);
		if(hittype==GameObjType.Body)
			Instantiate(bodySound,pos,Quaternion.identity);
		else if(hittype==GameObjType.Shield)
			Instantiate(shieldSound,pos,Quaternion.identity);		
	}		
	public virtual void MetalHitMetal()
	{
		Instantiate(metalSound,trans.position,Quaternion.identity);
	}
	protected virtual void MetalCutMetal(Collision collisionInfo,MeleeObj other)
	{
		if(!enabled)
			return;
		if(focusAnim==null)
			return;
		if(member.boolDie)
			return; 
		// The cut grows with impact force and with the ratio of this weapon's Difficult to the
		// other's.
		other.OnCut(0.1f*collisionInfo.impactForceSum.magnitude*(Difficult/other.Difficult),Vector3.Cross(collisionInfo.impactForceSum,trans.localToWorldMatrix.MultiplyVector(Vector3.forward)));
	}
	public override void OnSameKindCollide(Collision collisionInfo, GameObj other)
	{		
		MeleeObj m=other as MeleeObj;		
		// With equal Difficult neither side is cut, but the hit is still reported through
		// RPCMeleeHitMetal.
		if(Difficult>m.Difficult)
		{
			MetalCutMetal(collisionInfo,m);
		}
		else if(Difficult<m.Difficult)
		{
			m.MetalCutMetal(collisionInfo,this);
		}		
		member.RPCMeleeHitMetal(partIndex);
	}
	public override void BreakFromParent(Vector3 n)
	{		
		base.BreakFromParent(n);
		Instantiate(breakSound,trans.position,Quaternion.identity);
		BreakFromParent();		
		// SetDensity recomputes the mass from the colliders at density 1.
		rigidbody.SetDensity(1);
		rigidbody.mass=rigidbody.mass;
	}
	public override void Disable ()
	{
		base.Disable ();
		enabled=false;
		if(CrossScene.Instance.state!=CrossScene.State.ManEditor)
			m_member.ResetMelees();
	}
}
