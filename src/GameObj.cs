/*
 * Base behaviour for a robot part. It derives Difficult from the part's level and durability from
 * Difficult, and finds the tagged Body ancestor that owns the part. It also decides which part
 * handles a collision between two robots, and wears the part down until it breaks. Start links the
 * part to the body's RobotMove and RobotMember, and loads the saved level for non-AI robots. OnCut
 * spends durability, and once it runs out BreakFromParent(n) slices the mesh the first time and
 * detaches the part the next time.
 */
using UnityEngine;
using BECodeLib;

public class GameObj : MonoBehaviour {
	public GameObjType objtype;

	public RobotMove bodyMove;
	public int partIndex;
	public Transform trans;
	protected bool boolStart;
	protected bool boolApart;
	protected RobotMember m_member;
	private Transform m_body;
	public float Difficult;
	protected float fullDurable;
	
	public float Level {
		get{return m_Level;}
		set{
			m_Level=value;
			// Difficult is upgradeIncRate raised to Level: with a rate of 1.2, level 2 gives 1.44,
			// and level 0 gives 1.
			Difficult=Mathf.Pow(CommonPrefabs.Instance.upgradeIncRate,Level);
		}
	}
	/// <summary>
	/// -1 means no level has been assigned, so Start reads the saved level only in that case.
	/// </summary>
	private float m_Level=-1;

	protected  float baseDurable=30;

	protected virtual void Awake() {
		trans = transform;
	}
	public void OnUpgrade(){
		int coin=GetComponent<AttachObj>().GetUpgradeCoin();
		if(!CrossScene.Instance.Purchase(coin))
			return;
		Level++;
		// Every part under /Body with the same object name gets the new level, so copies of one
		// part upgrade together.
		GameObj[] gos=GameObject.Find("/Body").GetComponentsInChildren<GameObj>();
		foreach(GameObj o in gos)
		if(o.name==name)
			o.Level=Level;
		GameSave.Instance.WriteFile("/parts/"+name+"/level",(int)Level);
		// The recalculation runs after the level changes so that durability is rebuilt from the
		// new Difficult.
		GameObject.Find("/Body").GetComponent<RobotMember>().CalculateAll();
		if(trans){
			PartsSelect.Instance.Reset();
		}
	}
	public virtual void Start() {
		// Start is public and may be called directly, so this flag makes the setup run only once.
		if(boolStart)
			return;
		if (CrossScene.Instance.state==CrossScene.State.ManEditor) {
			if (GameObject.Find("/Body")) {
				bodyMove = GameObject.Find("/Body").GetComponent<RobotMove>();
				m_member = bodyMove.GetComponent<RobotMember>();
			}
		}else{
			Transform bodyTrans = FindBody();
			if (bodyTrans) {
				m_member = bodyTrans.GetComponent<RobotMember>();
				bodyMove = bodyTrans.GetComponent<RobotMove>();
			}
		}
		if(!member.boolAI&&m_Level<0){
			int savedLevel=0;
			GameSave.Instance.ReadFile("/parts/"+name+"/level",ref savedLevel);
			Level=savedLevel;
		}
		boolStart = true;
	}
	
	public RobotMember member {
		get {
			if (!m_member) {
				Transform bodyTrans = FindBody();
				if (!bodyTrans)
					return null;
				
				m_member = bodyTrans.GetComponent<RobotMember>();
			}
			return m_member;
		}
	}

	public virtual void OnPlant() {
	}
	public float durable {
		get;
		protected set;
	}

	public virtual void OnCalculateAll() {
		// Durability is reset to full: baseDurable 30 with Difficult 1.44 gives 43.2.
		durable = fullDurable = baseDurable * Difficult;
	}

	protected virtual bool OnCollisionEnter(Collision collisionInfo) {
		if(!enabled)
			return true;
		// The method returns true only if every contact joins two GameObjs of the same member; a
		// contact with any non-GameObj collider makes it false.
		bool bignore=true;
		foreach (ContactPoint contact in collisionInfo.contacts) {
			GameObj otherObj = contact.otherCollider.GetComponent<GameObj>();
			if(!otherObj){
				bignore=false;
				continue;
			}
			GameObj selfObj = contact.thisCollider.GetComponent<GameObj>();
			if(!selfObj){
				bignore=false;
				continue;
			}
			if(member==otherObj.member)
				continue;
			bignore=false;
			// Parts of the same type react only on the side with the higher instance ID, so each
			// pair is handled once. Parts of different types react only on the side with the
			// larger objtype.
			if(selfObj.objtype==otherObj.objtype){
				if(selfObj.GetInstanceID()>otherObj.GetInstanceID())
					selfObj.OnSameKindCollide(collisionInfo, otherObj);
			}else if(selfObj.objtype>otherObj.objtype){//bigger id code cut the oter
				selfObj.OnCollide(collisionInfo,otherObj);
			}
		}

		return bignore;
	}

	public virtual bool OnCollide(Collision collisionInfo, GameObj other) {
		return false;
	}
	
	public virtual void OnSameKindCollide(
			Collision collisionInfo, GameObj other
	)
	{
	}

	public virtual void RecoverHealth(){
		durable=fullDurable;
	}

	public float scale { 
		get;protected set;
	}
	
	public virtual void ResetScale(float scale) {
		this.scale = scale;
	}

	public virtual void OnCut(float d, Vector3 n) {
		// globalLastCutTime is static, so a cut on any part ignores every cut on every part for
		// the next 0.5 seconds.
		if(Time.time-globalLastCutTime<0.5f)
			return;
		globalLastCutTime=Time.time;
		// A robot that is both controlled and super takes no cut damage.
		if(member.bodyMove.boolControl&&member.boolSuper)
			return;

		// On a dead robot, durability is skipped and the part breaks at once.
		if(!member.boolDie){
			durable -= d;
			if (durable > 0) {
				return;
			}
		}
		// need cut
		BreakFromParent(n);
	}
	private static float globalLastCutTime;
	public GameObj preCutObj;
	private bool boolCut;

	public virtual Transform FindBody() {
		if (m_body) {
			return m_body;
		}
		
		m_body = transform.parent;
		if (m_body) {
			// The loop climbs parents until it finds the tag Body. If none exists, m_body stays
			// null and the search runs again on the next call.
			while (m_body.tag != "Body") {
				m_body = m_body.parent;
				if (!m_body) {
					break;
				}
			}
		}
		
		return m_body;
	}

	public virtual void Save(BECode be) {
		member.AddGameObj(this);
	}

	public virtual void Load(BECode be) {
		member.AddGameObj(this);
	}

	public virtual string PrintAttribute() {
		return GetComponent<AttachObj>().title;
	}

	public virtual void BreakFromParent() {
		Transform body = FindBody();
		Rotator rotator = GetComponent<Rotator>();
		// A jointed part loses its Rotator and ConfigurableJoint, and the AnimSet is told. Any
		// other part is moved under the body root and given a Rigidbody so it can fall.
		if (rotator&&rotator.enabled) {
			if(body.GetComponent<AnimSet>())
				body.GetComponent<AnimSet>().NotifyDelJoint(rotator);
			rotator.enabled=false;
			Destroy(rotator);
			Destroy(GetComponent<ConfigurableJoint>());
		}else{
			transform.parent = body;
			if (!GetComponent<Rigidbody>()) {
				gameObject.AddComponent<Rigidbody>();
			}
		}
		
		collider.material = CommonPrefabs.Instance.dropPhysxMat;
	}
	public virtual void BreakFromParent(Vector3 n) {
		// The first break slices off a piece and disables the subtree; a later break detaches the
		// part itself.
		if (boolCut) {
			BreakFromParent();
			rigidbody.SetDensity(1f);
			rigidbody.mass=rigidbody.mass;
		} else {
			boolCut = true;
			Bounds bounds = GetComponent<MeshFilter>().mesh.bounds;
			Vector3 localCenter = bounds.center;

			BoxCollider box=GetComponent<BoxCollider>();
			// Before cutting, the box collider is fitted to the mesh bounds.
			if(box){
				box.center=bounds.center;
				box.size=bounds.size;
			}else{
				Destroy(GetComponent<Collider>());
				gameObject.AddComponent<BoxCollider>();
			}

			GameObject piece=Cut(n, localCenter);
			AttachObj self=GetComponent<AttachObj>();
			ResetConnectRigidbody(self,piece);
			Disable();
		}
	}
	void ResetConnectRigidbody(AttachObj attachObj, GameObject part) {
		if (!attachObj)
			return;
		
		foreach (AttachObj a in attachObj.sons) {
			if (!a)
				continue;

			Rotator rotator = a.GetComponent<Rotator>();
			// A child with a Rotator is reattached to the piece's rigidbody. Other children are
			// moved under the piece, and the method recurses so their own children follow.
			if (rotator) {
				rotator.ResetRigidBody(part.rigidbody);
			} else {
				a.transform.parent = part.transform;
				
				ResetConnectRigidbody(a, part);
			}
		}
	}

	public GameObject Cut(Vector3 n,Vector3 localpos){
		GameObject part;
		bool boolMis;
		if (MeshCutter.Cut(this, n, localpos, out part, out boolMis)) {
			BodyPieceManager.Instance.AddPiece(part);

			BodyObj pieceObj=part.AddComponent<BodyObj>();
			pieceObj.objtype=GameObjType.Body;
			// preCutObj always points to the first part in a chain of cuts, so it stays the same
			// even when pieces are cut again.
			if(preCutObj)
				pieceObj.preCutObj=preCutObj;
			else
				pieceObj.preCutObj=this;
			member.AddGameObj(pieceObj);
			pieceObj.Disable();
			pieceObj.boolApart=true;
			pieceObj.boolCut=true;
			part.renderer.useLightProbes=true;

			part.transform.parent = FindBody();
			BoxCollider bc=part.AddComponent<BoxCollider>();
			bc.material=CommonPrefabs.Instance.dropPhysxMat;
			Rigidbody rb=part.AddComponent<Rigidbody>();
			// The piece takes the density of the Rotator on the attached rigidbody, or 1 if there
			// is none.
			if(collider.attachedRigidbody&&collider.attachedRigidbody.GetComponent<Rotator>())
				rb.SetDensity(collider.attachedRigidbody.GetComponent<Rotator>().density);
			else
				rb.SetDensity(1);
			rb.mass=rb.mass;
		}
		return part;
	}

	public virtual void Disable() {
		AttachObj attachObj = GetComponent<AttachObj>();
		if (!attachObj) {
			return;
		}
		
		// Disable only walks down the attach tree; subclasses supply the actual disabling.
		foreach (AttachObj child in attachObj.sons) {
			GameObj go = child.GetComponent<GameObj>();
			go.Disable();
		}
	}
}
