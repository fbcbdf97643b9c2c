/*
 * Controls an EnergyShield child. Outside the editor it joins the shield to its own rigidbody with
 * a fixed joint. Open and Close switch the shield's visibility and solidity. While open, the
 * shield drains power each physics step and closes once power runs short.
 */
using UnityEngine;

public class ShieldLauncher : BodyObj 
{	
	public EnergyShield energy;
	public GameObject breakSound;
	public float powerCost=1;
	public override void Start(){
		if(boolStart)
			return;		
		base.Start ();
		GetComponent<AttachObj>().boolAttachble=false;
		if(CrossScene.Instance.state==CrossScene.State.ManEditor)
			energy.gameObject.active=false;
		else
		{		
			Rigidbody shieldBody=energy.gameObject.AddComponent<Rigidbody>();			
			shieldBody.mass=0.1f;
			FixedJoint joint=energy.gameObject.AddComponent<FixedJoint>();
			joint.connectedBody=collider.attachedRigidbody;
		}
		energy.Level=Level;
	}
	public override void OnCalculateAll ()
	{
		base.OnCalculateAll ();		
		m_member.shields.Add(this);
	}
	public override void Disable ()
	{
		base.Disable ();		
		enabled=false;
		m_member.ResetShields();
		Close();
	}
	public void Open()
	{
		energy.renderer.enabled=true;
		energy.enabled=true;
		energy.collider.isTrigger=false;
	}
	void OnRobotDie()
	{
		Close();
	}
	public void Close()
	{
		// The shield may already have been destroyed by its own BreakFromParent.
		if(!energy)
			return;
		energy.enabled=false;
		energy.renderer.enabled=false;
		// A closed shield becomes a trigger, so it no longer blocks contacts.
		energy.collider.isTrigger=true;
	}
	void FixedUpdate(){
		if(energy.enabled && !member.CostPower(powerCost*Difficult,0.2f))
		{
			Close();
		}
	}
	public override void RecoverHealth ()
	{
		base.RecoverHealth ();
		energy.RecoverHealth();
	}
	public override void BreakFromParent(Vector3 n)
	{
		base.BreakFromParent(n);
		Instantiate(breakSound,trans.position,Quaternion.identity);
		BreakFromParent();		
		rigidbody.SetDensity(1);
		rigidbody.mass=rigidbody.mass;
	}
}
