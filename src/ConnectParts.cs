/*
 * A connector part that raises its member's maximum health, power and fuel whenever the robot's
 * totals are recalculated. Each base amount is scaled by Difficult.
 */
using UnityEngine;

public class ConnectParts:BodyObj	
{
    public float baseHpAdd = 10;
    public float basePowerAdd;
    public float baseFuelAdd;		
    
	public override void Start (){		
		base.Start ();
		objtype=GameObjType.Body;	
	}
	public override void OnCalculateAll ()
	{
		base.OnCalculateAll ();
		member.maxHealth+=HPAdd;
		member.maxPower+=PowerAdd;
		member.maxFuel+=FuelAdd;
	}
	/// <summary>
	/// With baseHpAdd 10 and Difficult 2, the part adds 20 maximum health.
	/// </summary>
	public float HPAdd{get{return baseHpAdd*Difficult;}}
	public float PowerAdd{get{return basePowerAdd*Difficult;}}
	public float FuelAdd{get{return baseFuelAdd*Difficult;}}	
	public override string PrintAttribute ()
	{
		if(GetComponent<AttachObj>().title.Length>0)
		return base.PrintAttribute ();
		else
		return "Connection parts:Used to connect other parts";
	}
	[ContextMenu("TestCut")]	
	void TestCut()
	{
		BreakFromParent(Vector3.one);
	}
}
