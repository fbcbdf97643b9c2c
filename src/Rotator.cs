/*
 * Drives one robot body part through a ConfigurableJoint to its parent's rigidbody and uses the
 * slerp drive's target rotation as the joint angle. Awake makes the rigidbody kinematic. Start
 * runs once: it creates or adopts the joint, registers this rotator in the parent rotator's sons
 * list, turns physics on and, in the man editor, adds a joint ball child. The sons lists form a
 * tree that CheckMassBalance walks down and that ResetRigidBody and OnDestroy keep current. The
 * base stiffness lives in spring; Relax scales it down, RecoverSpring restores it, and SetSpring
 * replaces it.
 */
using UnityEngine; 
using System.Collections.Generic;
using System.Xml.Serialization;

//完全按骨骼系统来控制关节,比例控制,没有动力位置处理
public class Rotator : MonoBehaviour
{  
	/// <summary>
	/// Found through GameObj.FindBody in Start or CreateJoint, and used for power costs and
	/// cleanup.
	/// </summary>
	protected RobotMember robotMember;
	protected ConfigurableJoint joint;
	/// <summary>
	/// Relax reads this without overwriting it, so RecoverSpring can bring the full stiffness back.
	/// </summary>
	public float spring;    
	public int index; //关节序号, 骨骼动画匹配用
	/// <summary>
	/// ChangeInertiaTensor reapplies this value before it scales the inertia.
	/// </summary>
	public float density{get; private set;}  //当前刚体密度
	
	
	bool boolStart;
	Transform trans;
	float damping;  
	AttachObj attachObj;  
	public bool boolRecord = true;
	public float heatSpeed = 0.002f;

	/// <summary>
	/// Holds the rotators whose joint connects to this body; children add themselves in Start and
	/// ResetRigidBody.
	/// </summary>
	List<Rotator> sons = new List<Rotator>();
	
	/// <summary>
	/// CheckMassBalance sets the spring to mass times this rate, so a mass of 2 gives 12000.
	/// </summary>
	float springRate = 6000f;
	
	void Awake()
	{
		trans = transform;
		joint = GetComponent<ConfigurableJoint>();
		attachObj = GetComponent<AttachObj>(); 
		// A missing rigidbody is added with no angular drag, and the body stays kinematic until
		// Start so it cannot move while it is being set up.
		if(!rigidbody)
		{
			gameObject.AddComponent<Rigidbody>();
			rigidbody.angularDrag = 0;
		}
		rigidbody.isKinematic = true;
		
		
	} 
	 
	public void Start()
	{  
		// Because Start is public, a caller can run it early; the flag makes Unity's later call
		// return at once.
		if(boolStart) return;
		boolStart = true;
		
			
		if(!joint)
		{ 
			CreateJoint();
		}
		else
		{
			spring = joint.slerpDrive.positionSpring;
			GameObj gobj = GetComponent<GameObj>();
			Transform body = gobj.FindBody();
			robotMember = body.GetComponent<RobotMember>();   
		}
		
		// Only a parent that carries its own Rotator joins the sons tree.
		if(joint.connectedBody)
		{ 
			Rotator parentRotator = joint.connectedBody.GetComponent<Rotator>();
			if(parentRotator)
			{ 
				parentRotator.sons.Add(this);
			}
		}
		
		rigidbody.isKinematic = false;  
		

		// The clone is renamed to the prefab's name so that lookups by name match it.
		if(CrossScene.Instance.state == CrossScene.State.ManEditor && trans.name != "Shoulder")
		{  			
			GameObject obj = (GameObject)Object.Instantiate(CommonPrefabs.Instance.jointBall, trans.position, trans.rotation); 
			obj.name = CommonPrefabs.Instance.jointBall.name;
			obj.transform.parent = trans;
		} 
	} 
	
	void OnDestroy()
	{  
		if(CrossScene.Instance.state == CrossScene.State.ManEditor && trans.Find("Joint Ball"))
			Destroy(trans.Find("Joint Ball").gameObject);
			
		// Cleanup undoes what Start registered: the parent's sons entry, the AnimSet and the
		// member's rotators list.
		if(joint && joint.connectedBody)
		{  
			Rotator parentRotator = joint.connectedBody.GetComponent<Rotator>(); 
			if(parentRotator)
			{  
				parentRotator.sons.Remove(this); 
			}
		}
		
		if(robotMember)
		{
			robotMember.GetComponent<AnimSet>().NotifyDelJoint(this);
			robotMember.rotators.Remove(this);
		}
	}
	
	
	/// <summary>
	/// Walks down the tree. Each son is reset to the given density, then scaled down so its mass is
	/// at most this mass / 1.5. Example: parent 3, son 4 at density 1 gives maxSonMass 2 and new density
	/// 0.5. The reduced density is passed on to its own sons.
	/// </summary>
	public void CheckMassBalance(float density)
	{ 
		float mass = rigidbody.mass; 
		// The spring follows this part's own mass before its sons are balanced.
		SetSpring(rigidbody.mass * springRate); //跟着变化
		foreach(var son in sons)
		{
			float sonDensity = density; 
			// Each son is first reset to the undivided density, so the comparison uses its natural
			// mass.
			son.ResetMass(sonDensity); 
			float maxSonMass = mass / 1.5f; //保证优势质量
			if(son.rigidbody.mass>maxSonMass)
			{ 
				sonDensity = maxSonMass / son.rigidbody.mass * son.density;
				son.ResetMass(sonDensity);
			}
			
			son.CheckMassBalance(sonDensity);
		}
	}
	 
	//根据密度重置mass
	public void ResetMass(float density=1)
	{ 			
		this.density = density;
		rigidbody.SetDensity(density); 
		rigidbody.mass = rigidbody.mass; //由于SetDensity对0体积的不会变化,所以这里设置一下mass,使之自动取值1
		// This is the same factor of 20 as ChangeInertiaTensor(true), so a freshly reset part has
		// the stiff inertia.
		rigidbody.inertiaTensor *= 20;
	}
	 
	 
	public void CreateJoint()
	{
		GameObj gobj = GetComponent<GameObj>();
		Transform body = gobj.FindBody();
		robotMember = body.GetComponent<RobotMember>(); 
		transform.parent = body;
		 
		//预装气缸时 attach 生成未被绑定前的一次性关节
		Transform parent = attachObj.parent;
		joint = gameObject .AddComponent<ConfigurableJoint>();	
		// The parent needs a collider with an attached rigidbody for the connection.
		joint.connectedBody = parent.collider.attachedRigidbody; 
		joint.anchor = Vector3.zero;
		joint.axis = Vector3.forward;
		joint.secondaryAxis = Vector3.up;  
		joint.rotationDriveMode = RotationDriveMode.Slerp;//只用slerp，斜向最大旋转90度
		JointDrive jd = new JointDrive();
		{ 
			jd.mode =JointDriveMode.Position;
			// The drive's positionSpring stays at its default here; SetSpring applies the
			// stiffness later.
			spring = 1f*springRate; //这里后面会用来做力矩平衡判断,并不是 Mass * springRate = Torque
			jd.maximumForce = float.PositiveInfinity; 
		}
		joint.slerpDrive = jd; 
		// Position is locked, and angular Y and Z are limited to 89 degrees with spring as the
		// limit spring.
		joint.xMotion = joint.yMotion = joint.zMotion = ConfigurableJointMotion.Locked;
		joint.angularYMotion = joint.angularZMotion = ConfigurableJointMotion.Limited;
		SoftJointLimit highLimit = new SoftJointLimit(); { highLimit.limit = 89f; highLimit.spring = spring; }//分量最多90
		joint.angularYLimit =joint.angularZLimit = highLimit;
		joint.configuredInWorldSpace = false; 
	}
	//应用动力
	public void EnableMotion( Rigidbody rigid)
	{
		// Linear x, y and z drives get spring 2000 and a damper of 1% of that, 20. Given a
		// different rigidbody, the joint is reconnected to it.
		JointDrive drive = new JointDrive(); {drive.mode =JointDriveMode.Position; 
		drive.positionSpring =2000f; 
		drive.positionDamper = drive.positionSpring * 0.01f;  
		drive.maximumForce = float.PositiveInfinity;
		}		
	
		joint.xDrive = joint.yDrive = joint.zDrive = drive;
		if(rigid && rigid!=joint.connectedBody)
			joint.connectedBody = rigid;
	} 
	
	//撤销动力
	public void DisableMotion()
	{
		JointDrive drive = new JointDrive(); {drive.mode =JointDriveMode.Position; 
		// A zero spring leaves the linear drives without force.
		drive.positionSpring =0; 
		drive.maximumForce = float.PositiveInfinity;
		}		
	
		joint.xDrive = joint.yDrive = joint.zDrive = drive;
	}
	
	
	
	//重置关节属性
	public void Reset( )
	{ 
		// Anchor and axes go back to the values CreateJoint set; RotateBall calls this after a
		// structure rotation.
		if(!trans) trans = transform;
		joint.anchor = Vector3.zero;
		joint.axis = Vector3.forward;
		joint.secondaryAxis = Vector3.up;    
	}
	 
	 
	//用slerp的 targetRotation 来表示当前关节角度
	public Vector3 angle
	{
		// eulerAngles gives components in the 0 to 360 range.
		get{return joint?joint.targetRotation.eulerAngles : Vector3.zero;}
		set{if(joint ) rotation  = Quaternion.Euler(value);}
	}
	
	public virtual Quaternion rotation
	{
		get{return joint.targetRotation;}
		set{joint.targetRotation = value;}//这里直接操控
	}
	
	//带消耗的动态调整关节转角
	public virtual void CostPower(Quaternion value)
	{
		// The cost is heatSpeed × angle × AnimPowerCost, so 45 degrees at 0.002 costs 0.09 ×
		// AnimPowerCost. If RobotMember.CostPower returns false, the target is left as it was.
		if(value!= joint.targetRotation)
		{ 
			if(robotMember && heatSpeed>0)
			{ 
				float angle = Mathf.Abs(Quaternion.Angle(joint.targetRotation, value));
				if(!robotMember.CostPower(heatSpeed*angle*robotMember.AnimPowerCost,0.5f))
				return;
			}
			
			joint.targetRotation = value;
		}
	}
	
	//衰减状态
	void OnRobotDie()
	{
		// The spring drops to 0.5% of its value, and the inertia factor falls to 8.
		Relax(0.005f);
	}
	 
	[ContextMenu("PrintMass")]
	void PrintMass()
	{ 
		print("inertiaTensor " + rigidbody.inertiaTensor + " mass " + rigidbody.mass + " density " + density);
	} 
	 
	//直接修改动力参数	
	public void SetSpring(float s)
	{ 
		if(!joint) return;
		JointDrive jd = joint.slerpDrive;
		// The stored spring is overwritten too, so later Relax and RecoverSpring calls start from
		// s.
		jd.positionSpring = spring = s;
		jd.positionDamper = spring * damping;   
		joint.slerpDrive = jd;
	} 
	
	//放松至 rate
	public void Relax(float rate)
	{ 
		if(!joint) return;
		JointDrive jd = joint.slerpDrive; 
		jd.positionSpring = rate*spring;
		jd.positionDamper = jd.positionSpring * damping; 
		joint.slerpDrive = jd; 
		ChangeInertiaTensor(false);
	}
	
	public void RecoverSpring()
	{ 		
		if(!joint) return;
		JointDrive jd = joint.slerpDrive;
		jd.positionSpring = spring;
		jd.positionDamper = spring * damping;
		joint.slerpDrive = jd; 
		ChangeInertiaTensor(true);
	}
	
	protected virtual void ChangeInertiaTensor(bool high)
	{
		// Density is reapplied first so the factor multiplies the natural tensor instead of
		// compounding earlier factors.
		rigidbody.SetDensity(density); 
		rigidbody.mass = rigidbody.mass;
		if(high)
			rigidbody.inertiaTensor *= 20;
		else
			rigidbody.inertiaTensor *= 8;
	}
	 
	public virtual void ResetRigidBody(Rigidbody body)
	{  
		// On Android outside the man editor, the joint is not rebound; only its slerp spring is
		// zeroed.
		if(Application.platform == RuntimePlatform.Android && CrossScene.Instance.state != CrossScene.State.ManEditor)
		{
			JointDrive jd = joint.slerpDrive;
			jd.positionSpring = 0;
			joint.slerpDrive = jd; 
		}
		else
		{
			// The rotator moves from the old parent's sons to the new one's, then snaps to the
			// bind pose, which RotateBall updates after structure rotations.
			Rotator parentRotator = joint.connectedBody.GetComponent<Rotator>();
			if(parentRotator) parentRotator.sons.Remove(this); //退出旧的parentRotator
			joint.connectedBody = body;  
			parentRotator = joint.connectedBody.GetComponent<Rotator>();
			if(parentRotator) parentRotator.sons.Add(this); //加入新的parentRotator
			
			trans.rotation = attachObj.parent.rotation * attachObj.bindRotInParent;
			trans.position = attachObj.parent.localToWorldMatrix.MultiplyPoint3x4(attachObj.bindPosInParent);
			
			joint.anchor = Vector3.zero;
			joint.axis = Vector3.forward;
			joint.secondaryAxis = Vector3.up; 
		}
	}
} 
