/*
 * The shield body on a ShieldLauncher's child. It takes no health damage, only cuts, and shows
 * each cut as green hit text. Breaking it destroys it and breaks the launcher as well.
 */
using UnityEngine;

public class EnergyShield : BodyObj 
{ 
	private ShieldLauncher launcher;
	private float shieldBaseDurable=200f;
	protected override void Awake ()
	{
		base.Awake ();
		launcher=trans.parent.GetComponent<ShieldLauncher>();			
		baseDurable=shieldBaseDurable;
	}
	
	public override void Start()
	{
		if(boolStart)
			return;
		base.Start();
		if(member.boolAI)
		{
			// Shields on AI-controlled robots keep 30% of their durability.
			durable*=0.3f;
		}
	}
	public float GetDurable()
	{
		return shieldBaseDurable*Difficult;
	}
	protected override void AddDurableToParent()
	{}
	public override void BreakFromParent(Vector3 n)
	{
		Destroy(gameObject);	
		launcher.BreakFromParent(n);
	}
	public override bool OnDamage (float d, float damageTimeRate)
	{
		return true;
	}
	public override void OnCut (float d, Vector3 n)
	{
		HitText h = PoolManager<HitText>.Instance.Pull();
		if (h == null)
		{
			h = Instantiate(CommonPrefabs.Instance.hitText) as HitText;
		}
		// A zero cut shows "Block"; any other cut shows the amount to one decimal.
		if (d == 0)
		{
			h.Initial(trans.position, "Block", Color.green);
		}
		else
		{
			h.Initial(trans.position, d.ToString("F1"), Color.green);
		}
		base.OnCut (d, n);
	}
}
