/*
 * Tracks a robot's health, power and fuel and its lists of parts, weapons, melee parts and
 * shields. CalculateAll waits one physics step, zeroes every total and then calls OnCalculateAll
 * on each GameObj child before setting move speed. CostPower pauses regeneration, and FixedUpdate
 * adds power back once that pause has passed. When health reaches zero, or a player robot in a
 * game has no weapons and no melee parts, OnDie reports the death and Die removes the robot from
 * RobotList and disables its movement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//机器人队员
public class RobotMember : MonoBehaviour{

	public RobotMove bodyMove;
	public NetBirthPoint creator;
	public bool boolInfinit = false; //无限燃料 无限血量
	public bool boolAI = false;
	public int randomIndex;
	private float powerRegenerateTime = 0;
	public GameObject explosion;
	public RobotMember focusEnemy;
	private float m_maxHealth = 0;
	protected float m_health;//血量
	private float m_maxPower = 0, m_Power;//电力
	float m_fuel, m_maxFuel;//燃料
	public Team team;
	protected bool m_boolSuper = false;
	public Transform superParticle;

	public AnimSet animSet;
	protected List<GameObj> gameObjs = new List<GameObj>();
	public List<Weapon> weapons = new List<Weapon>();
	public List<MeleeObj> melees = new List<MeleeObj>();
	public List<ShieldLauncher> shields = new List<ShieldLauncher>();
	public List<Rotator> rotators = new List<Rotator>();
	
	public bool hasSuperMode = true;
	public float powerGenerateRate = 0.005f;
	public bool boolDie = false;
	public float weight = 0f;

	public float animPowerCostRate = 1f;
	private float animfuelCostRate = 0.05f;
	
	void Awake(){
		bodyMove = GetComponent<RobotMove>();
		animSet = GetComponent<AnimSet>();
		superParticle.gameObject.active = false;
	}
	
	void Start(){
	}
	
	//体力
	public float maxHealth{
		get{ return m_maxHealth;}
		// The max setter also refills health to the same value, bypassing the clamp and OnDie.
		set{ m_health = m_maxHealth = value;}
	}
	public float health{
		get{ return m_health;}
		// Clamped to the range 0 to maxHealth; OnDie fires only when the stored value changes and
		// lands on zero.
		set{ float h = Mathf.Max(0, Mathf.Min(value, maxHealth));
			if(h != m_health){
				m_health = h;
				if(m_health <= 0){
					OnDie(false);
				}
			}
		}
	}
	public void RecoverHP(float h){
		if(boolDie){ return; }
		health += h;
		foreach(GameObj obj in gameObjs){
			obj.RecoverHealth();
		}
	}
	[ContextMenu("Zero HP")]
	void ZeroHP(){
		health = 0.1f;
	}
	public bool DamageHP(float d, Vector3 pos){
		// A controlled robot in super mode takes no damage.
		if(bodyMove.boolControl && m_boolSuper){
			return false;
		}
		// Returns true only on the hit that brings health to zero.
		if(m_health <= 0){ return false; }
		health -= d;
		// Reuses a pooled hit text and creates a new one when the pool is empty.
		HitText hit = PoolManager<HitText>.Instance.Pull();
		if(!hit){
			hit = (Instantiate(CommonPrefabs.Instance.hitText)) as HitText;
		}
		hit.Initial(pos, d.ToString("F1"), bodyMove.boolControl ? Color.red : Color.yellow);
		return m_health <= 0;
	}
	
	public bool CostPower(float d, float stopTime = 0.5f){
		// Power is still spent when it runs short, for example 3 minus 5 clamps to 0 and returns
		// false.
		if(boolInfinit || boolInfinitePower || boolSuper){ return true; }
		powerRegenerateTime = Time.time + stopTime;
		power = m_Power - d;
		return m_Power > 0;
	}
	
	public bool IsEnoughPower(float d){
		return m_Power >= d;
	}
	public float power{
		get{ return m_Power;}
		set{ m_Power = Mathf.Min(maxPower, Mathf.Max(0, value));
		}
	}
	public float AnimPowerCost{
		// Scales with maxHealth, so at rate 1 a robot with 100 health has a cost of 100.
		get{ return maxHealth * animPowerCostRate;}
	}
	public float maxPower{
		get{ return m_maxPower;}
		set{ m_Power = m_maxPower = value;}
	}
	public bool boolInfinitePower{get; private set;}
	public void SetPowerInfinite(float time){
		boolInfinitePower = true;
		power = maxPower;
		StartCoroutine(IEnumeratorRecoverPowerCost(time));
	}
	/// <summary>
	/// Ending infinite power also hides the power indicator on the supply panel.
	/// </summary>
	IEnumerator IEnumeratorRecoverPowerCost(float time){
		yield return new WaitForSeconds(time);
		boolInfinitePower = false;
		SupplyPanel.Instance.powerActive.gameObject.active = false;
	}

	public bool CostFuel(float d){
		if(boolInfinit){ return true; }
		fuel = m_fuel - d;
		// Reads through the fuel getter, so this returns true whenever movement is missing or
		// disabled.
		return fuel > 0;
	}
	
	public bool IsEnoughFuel(float d){
		return m_fuel >= d;
	}
	public float maxFuel{
		get{ return m_maxFuel;}
		set{ m_fuel = m_maxFuel = value;}
	}
	public float fuel{
		get{ 
			// Without an enabled RobotMove, fuel reads as full.
			if(!bodyMove || !bodyMove.enabled){
				return maxFuel;
			}
			return m_fuel;
		}
		set{ 
			m_fuel = Mathf.Max(0, Mathf.Min(value, maxFuel));
		}
	}
	public float AnimFuelCost{
		get{ return maxHealth * animfuelCostRate;}
	}

	//部件管理
	public void AddGameObj(GameObj obj){
		// partIndex is the part's slot in gameObjs, which GetGameObj and RPCMeleeHitMetal use to
		// find it.
		obj.partIndex = gameObjs.Count;
		gameObjs.Add(obj);
	}
	public GameObj GetGameObj(int index){
		if(index >= gameObjs.Count){ return null; }
		return gameObjs[index];
	}
	public int GetGameObjNum(){
		return gameObjs.Count;
	}
	public void ClearGameObjs(){
		gameObjs.Clear();
	}

	public void ResetWeapons(){
		// Keeps only enabled components; during a game it then checks whether the robot can still
		// attack.
		weapons = new List<Weapon>(GetComponentsInChildren<Weapon>());
		List<Weapon> newWeapons = new List<Weapon>();
		foreach(Weapon weapon in weapons){
			if(weapon.enabled){
				newWeapons.Add(weapon);
			}
		}
		weapons = newWeapons;
		if(CrossScene.Instance.state == CrossScene.State.Game){
			CheckAttackble();
		}
	}

	public void ResetMelees(){
		melees = new List<MeleeObj>(GetComponentsInChildren<MeleeObj>());
		List<MeleeObj> newMelees = new List<MeleeObj>();
		foreach(MeleeObj melee in melees){
			if(melee.enabled){
				newMelees.Add(melee);
			}
		}
		melees = newMelees;
		if(CrossScene.Instance.state == CrossScene.State.Game){
			CheckAttackble();
		}
	}
	
	public void ResetShields(){
		shields = new List<ShieldLauncher>(GetComponentsInChildren<ShieldLauncher>());
		List<ShieldLauncher> newShields = new List<ShieldLauncher>();
		foreach(ShieldLauncher shield in shields){
			if(shield.enabled){
				newShields.Add(shield);
			}
		}
		shields = newShields;
	}
	
	public void CheckMassBalance(){
		Rotator rotator = bodyMove.legRigid.GetComponent<Rotator>();
		rotator.ResetMass(2f);
		rotator.CheckMassBalance(1f);
	}

	IEnumerator IEnumeratorCalculateAll(){
		// Runs after the next physics step, not at the moment CalculateAll is called.
		yield return new WaitForFixedUpdate();
		melees.Clear();
		rotators.Clear();
		shields.Clear();
		weapons.Clear();
		// The max setters zero the current values too, so every total starts from zero before the
		// parts are counted.
		maxHealth = m_health = maxPower = m_Power = maxFuel = m_fuel = 0;
		weight = 0;
		GameObj[] objs = GetComponentsInChildren<GameObj>();
		foreach(GameObj o in objs){
			o.OnCalculateAll();
			if(o.GetComponent<AttachObj>()){
				o.GetComponent<AttachObj>().OnCalculateAll();
			}
		}		
		CheckMassBalance();
		if(CrossScene.Instance.state == CrossScene.State.ManEditor){
			if(RobotAttribute.Instance.enabled){
				RobotAttribute.Instance.Show(this);
			}
			PartsAttribute.Instance.Refresh();
		}
		// With maxPower 50 and maxHealth 100 at rate 1, speed is 5 times 50 divided by 100, which
		// is 2.5.
		bodyMove.moveSpeed = 5f * maxPower / AnimPowerCost;
	}

	public void CalculateAll(){
		StartCoroutine(IEnumeratorCalculateAll());
	}
	
	public void CheckAttackble(){
		// Only player robots die for having no weapons and no melee parts.
		if(!boolAI && weapons.Count == 0 && melees.Count == 0){
			OnDie(true);
		}
	}
	
	public bool boolSuper{
		get{ return m_boolSuper; }
		// Ignored when hasSuperMode is false; the particle follows the flag.
		set{ if(hasSuperMode){ m_boolSuper = value; superParticle.gameObject.active = value; }}
	}
	protected virtual void FixedUpdate(){
		if(Time.time > powerRegenerateTime){
			// Adds maxPower times the rate each physics step, so 100 maximum power at 0.005 gains
			// 0.5 per step.
			power += maxPower * powerGenerateRate;
		}
		if(m_boolSuper){
			superParticle.position = bodyMove.legRigid.position;
		}
	}
	
	public void OnDie(bool boolexplode){
		// Makes death handling run only once per robot.
		if(boolDie){ return; }
		boolDie = true;
		if(boolAI){
			Account.Instance.enemyKilled += 1;
			Combo.Instance.Echo("Kill " + Account.Instance.enemyKilled);
			CollectionSelect.Instance.GetRandom(bodyMove.legRigid.position, this);
		}else{
			Combo.Instance.Echo("Failed");
		}
		if(boolexplode){
			// Needs a child named Leg for the explosion position.
			Transform leg = transform.Find("Leg");
			Instantiate(explosion, leg.position, leg.rotation);
		}
		Die();
	}
		
	private void Die(){
		// The body stays in RobotList's dead queue until two later deaths push it out.
		name = "DeadBody";
		RobotList.Instance.Kill(team, this);
		BroadcastMessage("OnRobotDie");
		if(boolAI){
			GetComponent<RobotAI>().enabled = false;
		}else if(bodyMove.boolControl){
			// Losing the robot the player controls ends the wave as lost.
			WaveManager.Instance.Loose();
		}
		GetComponent<RobotMove>().enabled = false;
		GetComponent<AnimSet>().enabled = false;
		Destroy(bodyMove.leg.GetComponent<ConfigurableJoint>());
		
		if(creator){
			creator.OnBirthRobotDie(this);
		}
		if(TimeManager.Instance){
			TimeManager.Instance.Slow(0.1f, 2f);
		}
	}
	
	public void OnDamage(BodyObj bodyobj, RobotMember attacker, float damage, float damageTimeRate, Vector3 push){
		bodyobj.OnDamage(damage, damageTimeRate);
		// Camera shake, hit report and slow motion happen only for the robot shown by RobotUI.
		if(RobotUI.Instance && RobotUI.Instance.member == this){
			SmoothCamera.Instance.Shake(push);
			RobotUI.Instance.BeenAttack(attacker);
			TimeManager.Instance.Slow(0.1f, 0.3f);
		}
		if(!bodyobj.collider.attachedRigidbody){ return; }
		if(!boolDie){
			// The push is applied as an impulse 40 times stronger, only while the robot is alive.
			bodyobj.collider.attachedRigidbody.AddForceAtPosition(push * 40f, bodyobj.collider.attachedRigidbody.position, ForceMode.Impulse);
		}
	}

	[RPC]
	public void RPCStun(float time){
		bodyMove.Stun(time);
	}
	
	[RPC]
	public void RPCPlayAnim(int index){
		animSet.PlayAnim(index);
	}

	[RPC]
	public void RPCMeleeHitMetal(int partIndex){
		// Out-of-range indexes and parts that are not melee parts are ignored.
		if(partIndex >= gameObjs.Count){ return; }
		MeleeObj melee = gameObjs[partIndex] as MeleeObj;
		if(!melee){ return; }
		melee.MetalHitMetal();
	}

	/// <summary>
	/// Waits one second, then lets physics move the leg again.
	/// </summary>
	IEnumerator ResetKinematic(){
		yield return new WaitForSeconds(1f);
		bodyMove.legRigid.isKinematic = false;
	}
}
