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
		// The shoulder takes no cuts and does not break off while its robot still has health.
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
		
		AttachObj p=GetComponent<AttachObj>();
		// Attached child parts are detached first so they fall off on their own.
		foreach(AttachObj k in p.sons)
		{			
			k.GetComponent<GameObj>().BreakFromParent();
		}
		Bounds b=GetComponent<MeshFilter>().mesh.bounds;
		BoxCollider c=GetComponent<BoxCollider>();
		if(c)
		{
			// The collider is fitted to the mesh bounds before cutting, and the cut goes through
			// the bounds centre.
			c.center=b.center;
			c.size=b.size;
		}
		else
		{
			Destroy(GetComponent<Collider>());
			gameObject.AddComponent<BoxCollider>();
		}
		Vector3 cutPos=b.center;
		Cut(n,cutPos);
		Disable();
		
	}
	
}
