/*
 * A connector on the Shoulder layer that ignores cuts and breaking while its member's health is
 * above zero.
 */
using UnityEngine;

public class ShoulderObj : ConnectParts 
{	
	public override void Start ()
	{
		
		base.Start ();
		if(CrossScene.Instance.state!=CrossScene.State.ManEditor)
			gameObject.layer=LayerMask.NameToLayer("Shoulder");
	}
	public override void OnCut (float d, Vector3 n)
	{
		if(member.health>0)
			return;
		base.OnCut (d, n);
	}
	public override void BreakFromParent (Vector3 n)
	{
		if(member.health>0)
		{	
			Debug.Log("member.health>0!!!!!!!!!!!!!");
			return;
		}
		
		AttachObj attachObj=GetComponent<AttachObj>();
		// Child parts are broken off first. The collider is then refitted to the mesh bounds, and
		// the part is cut at the bounds centre and disabled.
		foreach(AttachObj son in attachObj.sons)
		{			
			son.GetComponent<GameObj>().BreakFromParent();
		}
		Bounds bounds=GetComponent<MeshFilter>().mesh.bounds;
		BoxCollider box=GetComponent<BoxCollider>();
		if(box)
		{
			box.center=bounds.center;
			box.size=bounds.size;
		}
		else
		{
			Destroy(GetComponent<Collider>());
			gameObject.AddComponent<BoxCollider>();
		}
		Cut(n,bounds.center);
		Disable();
		
	}
	
}
