/*
 * Drives the player's robot from touch pads, a virtual joystick, keyboard and mouse or device
 * tilt, and keeps the camera and the 3D HUD in step with it. Pad events are wired in Awake and
 * Start. Swipes on the attack pad are drawn as a line trail and, on release, mapped to one of four
 * directional attacks or a random one. Update reads keyboard shortcuts. FixedUpdate turns the
 * stick into walking, refreshes bars and icons and runs the enemy lock. LateUpdate turns the body,
 * aims the camera and makes whatever blocks its view transparent. Update and FixedUpdate return
 * early, and LateUpdate does nothing, while member is unset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("UI/RobotUI")]
public class RobotUI : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so the most recently awakened RobotUI is the one other scripts, such as
	/// SupplyPanel, reach through it.
	/// </summary>
	public static RobotUI Instance{get;private set;}

	public RobotMember member;
	
	/// <summary>
	/// Swipe threshold in screen units on the dominant axis; a smaller swipe plays a random attack
	/// instead of a directional one.
	/// </summary>
	public float minDragDis = 3f;
	/// <summary>
	/// Screen position where the attack finger went down; every swipe is measured from here.
	/// </summary>
	private Vector2 pressPos;
	private LineRenderer fingerTrail;
	public GameObject fingerTrailPrefab;
	/// <summary>
	/// Vertices currently in the trail; reaching fingerTrailPoints ends the swipe early.
	/// </summary>
	private int pointNum;
	public int fingerTrailPoints = 2;
	/// <summary>
	/// Finger that owns the current swipe, or -1 after release so that finger's later events are
	/// ignored.
	/// </summary>
	private int attackFingerIndex;

	public GameObject touchEffectPrefab;
	private Transform touchEffect;

	private static int camLayerMask;
	
	public float cameraDisMin = 2f;
	public float cameraDisMax = 8f;

	/// <summary>
	/// Kept between cameraDisMin and cameraDisMax by LateUpdate.
	/// </summary>
	public float cameraDis = 4f;
	public float turnSpeed = 10f;
	
	/// <summary>
	/// Point in the leg's local space that the camera looks at and that the occlusion ray starts
	/// from.
	/// </summary>
	public Vector3 lookOffset = new Vector3(0f, -0.1324264f, -0.2895085f);

	public float camSpeed = 0.1f;
	public float cameraPitch = 20f;
	
	/// <summary>
	/// Original materials of lastHideObj, written back when the view clears or another object
	/// blocks it.
	/// </summary>
	private List<Material> savedMaterials = new List<Material>();
	
	public Joystick stick;

	public TouchObj attackPad;
	public TouchObj superPad;
	public TouchObj weaponPad;
	public TouchObj shieldPad;

	public ToggleIcon superIcon;
	public ToggleIcon weaponIcon;
	public ToggleIcon shieldIcon;

	public Transform stick3D;
	Quaternion defaultStickRot;

	public ProgressBar3D powerBar3D;
	public ProgressBar3D fuelBar3D;

	public ProgressBar3D enemyBar3D;

	public Renderer healthBar;
	Material healthBarMat;

	public TextMesh healthText;
	
	public TouchObj statePanel;
	public TouchObj hpUI;
	public SupplyPanel supplyPanel;

	public Animation escButton;

	void Awake()
	{
		Instance = this;

		// In the ManEditor state the whole UI hierarchy is deactivated as soon as it wakes.
		if(CrossScene.Instance.state == CrossScene.State.ManEditor)
		{
			SetEnable(false);
		}

		// Inverted mask: the camera ray hits every layer except these, so UI, body and melee
		// objects never count as blocking the view.
		camLayerMask = ~((1<<LayerMask.NameToLayer("FlyArea")) |
						 (1<<LayerMask.NameToLayer("Shoulder")) |
		             	 (1<<LayerMask.NameToLayer("Ignore Raycast")) | 
		             	 (1<<LayerMask.NameToLayer("Popup")) |
		             	 (1<<LayerMask.NameToLayer("3DUI")) |
		                 (1<<LayerMask.NameToLayer("FocusUI")) |
		                 (1<<LayerMask.NameToLayer("Focus3D")) |
		                 (1<<LayerMask.NameToLayer("BodyObj"))|
		                 (1<<LayerMask.NameToLayer("MeleeObj"))
		             );

		// The other pads are optional and are only subscribed when assigned.
		attackPad.OnRelease += OnReleaseAttack;
		attackPad.OnPress += OnPressAttack;
		attackPad.OnDrag += OnDragAttack;

		if(superPad)
			superPad.OnRelease += OnReleaseSuper;

		if(weaponPad)
		{
			weaponPad.OnPress += OnPressWeapon;
			weaponPad.OnRelease += OnReleaseWeapon;
		}

		if(shieldPad)
		{
			shieldPad.OnPress += OnPressShield;
			shieldPad.OnRelease += OnReleaseShield;
		}

		// Baseline that FixedUpdate tilts stick3D away from by the stick offset.
		defaultStickRot = stick3D.localRotation;

		smoothCam = GetComponent<SmoothCamera>();

		// Renderer.material returns this renderer's own material instance, so setting _Percent on
		// it changes only this bar.
		healthBarMat = healthBar.material;
	}

	protected virtual void Start() 
	{
		// Tapping either the state panel or the health readout slides the supply panel in or out.
		statePanel.OnClick = hpUI.OnClick = (noparam)=>{
			supplyPanel.Toggle();
		};

		// The listener sits on the parent of the animated button: press and release play its
		// animations, and a click opens the pause dialog.
		var btn = escButton.transform.parent.GetComponent<TouchObj>();
		btn.OnPress += OnPressESCButton;
		btn.OnRelease += OnReleaseESCButton;
		btn.OnClick += OnClickESCButton;
	}

	void OnPressESCButton(int index)
	{
		escButton.Play("ButtonDown3D");
	}

	void OnReleaseESCButton(int index)
	{
		escButton.Play("ButtonUp3D");
	}

	void OnClickESCButton(int index)
	{
		PauseDlg.Instance.Show();
	}

	void OnPressAttack(int index)
	{
		attackFingerIndex = index;
		
		pressPos = InputManager.GetPos(index);

		if(!touchEffect)
		{
			// The touch effect and the trail are created on the first press and reused afterwards;
			// depth 2 places the effect in front of the UI camera.
			touchEffect = (Instantiate(touchEffectPrefab, CommonPrefabs.Instance.cameraUI.ScreenToWorldPoint(new Vector3(pressPos.x, pressPos.y, 2f)), Quaternion.identity) as GameObject).transform;
		}
		else
			touchEffect.position = CommonPrefabs.Instance.cameraUI.ScreenToWorldPoint(new Vector3(pressPos.x, pressPos.y, 2f));
		touchEffect.gameObject.active = true;

		if(!fingerTrail)
		{
			GameObject obj = (GameObject)Instantiate(fingerTrailPrefab, CommonPrefabs.Instance.cameraMain.transform.position, Quaternion.identity);
			fingerTrail = obj.GetComponent<LineRenderer>();
		}

		fingerTrail.gameObject.active = true;

		pointNum = 1;

		// The trail is parented to the camera container and its points are stored in that local
		// space, so the drawn trail moves with the camera.
		fingerTrail.transform.parent = GameObject.Find("Camera Container").transform;
		fingerTrail.SetVertexCount(1);
		fingerTrail.SetPosition(0, fingerTrail.transform.worldToLocalMatrix.MultiplyPoint3x4(CommonPrefabs.Instance.cameraMain.ScreenToWorldPoint(new Vector3(pressPos.x, pressPos.y, 1f))));
		
		lastFingerPos = InputManager.GetPos(index);
	}
	
	void OnDragAttack(int index, Vector2 deltaPosition)
	{
		// Drags from any finger other than the one that pressed are ignored.
		if(index != attackFingerIndex) return;

		touchEffect.position = CommonPrefabs.Instance.cameraUI.ScreenToWorldPoint(new Vector3(pressPos.x, pressPos.y, 2f));

		float stepSqr = (InputManager.GetPos(index) - lastFingerPos).sqrMagnitude;
		
		float swipeSqr = (InputManager.GetPos(index) - pressPos).sqrMagnitude;
		
		// Checked before a point is added: with the default fingerTrailPoints of 2, the first long
		// step raises pointNum to 2 and the next drag ends the swipe.
		if(pointNum >= fingerTrailPoints)
		{
			OnReleaseAttack(index);
			return;
		}
		
		// A new trail point needs a step of more than Screen.height/30, an integer division; for a
		// 720-pixel screen that is 24 pixels, compared squared as 576.
		if(stepSqr > Mathf.Pow(Screen.height/30, 2))
		{
			lastFingerPos = InputManager.GetPos(index);
			
			if(fingerTrail)
			{
				var matrix = fingerTrail.transform.worldToLocalMatrix;
				var pos = matrix.MultiplyPoint3x4(CommonPrefabs.Instance.cameraMain.ScreenToWorldPoint(new Vector3(lastFingerPos.x, lastFingerPos.y, 1f)));
				fingerTrail.SetVertexCount(++pointNum);
				fingerTrail.SetPosition(pointNum-1, pos);
			}
			
			// A swipe longer than a third of the screen height (240 pixels at 720) fires the
			// attack at once, without waiting for the finger to lift.
			if(swipeSqr > Mathf.Pow(Screen.height/3,2))
			{
				OnReleaseAttack(index);
				return;
			}
		}
	}

	/// <summary>
	/// Keeps the trail visible for a second after release, then hides it unless a new press has
	/// shown the touch effect again.
	/// </summary>
	IEnumerator LateDisableTrial()
	{
		yield return new WaitForSeconds(1f);

		if(fingerTrail && !touchEffect.gameObject.active)
		{
			fingerTrail.gameObject.active = false;
		}
	}

	void OnReleaseAttack(int index)
	{
		// A swipe that the drag already ended leaves its later drags and its release alone.
		if(index != attackFingerIndex) return;
		attackFingerIndex = -1;
		StartCoroutine(LateDisableTrial());

		if(touchEffect)
		{
			touchEffect.gameObject.active = false;
		}
		
		Vector2 swipe = InputManager.GetPos(index) - pressPos;

		// The larger axis picks the direction. With minDragDis 3, a swipe of (40, -10) is
		// horizontal and plays attackAnims[3]; a swipe of (1, 2) is vertical but under 3, so a
		// random attack plays.
		if(Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
		{
			if(swipe.x > minDragDis)
			{
				member.animSet.Play(member.animSet.attackAnims[3]);
			}
			else if(swipe.x < -minDragDis)
			{
				member.animSet.Play(member.animSet.attackAnims[2]);
			}
			else
			{
				member.animSet.PlayRandomAttack();
			}
		}
		else
		{
			if(swipe.y < -minDragDis)
			{
				member.animSet.Play(member.animSet.attackAnims[1]);
			}
			else if(swipe.y > minDragDis)
			{
				member.animSet.Play(member.animSet.attackAnims[0]);
			}
			else
			{
				member.animSet.PlayRandomAttack();
			}
		}
	}
	void OnReleaseSuper(int index)
	{
		member.animSet.Play(member.animSet.superAttack);
	}
	/// <summary>
	/// Every weapon gets the key-down, and on release the key-up; Update also calls these for the Q
	/// key with index 0.
	/// </summary>
	void OnPressWeapon(int index)
	{
		foreach(var weapon in member.weapons)
		{
			weapon.OnKeyDown();
		}
	}
	void OnReleaseWeapon(int index)
	{
		foreach(var weapon in member.weapons)
		{
			weapon.OnKeyUp();
		}
	}
	
	void OnPressShield(int index)
	{
		// Shields will not open while the body is attacking, but a release closes all of them
		// regardless.
		if(member.bodyMove.state == RobotMove.State.Attack)
		{
			return;
		}
		
		foreach(var shield in member.shields)
		{
			shield.Open();
		}
	}
	
	void OnReleaseShield(int index)
	{
		foreach(var shield in member.shields)
		{
			shield.Close();
		}
	}

	public void SetEnable(bool b)
	{
		gameObject.SetActiveRecursively(b);
	}

	/// <summary>
	/// Desktop shortcuts: E for a random attack, Q for weapons and C for shields, all ignored once
	/// the robot is dead.
	/// </summary>
	void Update()
	{
		if(!member) return;

		if(!member.boolDie)
		{
			if(Input.GetKeyDown(KeyCode.E))
			{
				member.animSet.PlayRandomAttack();
			}
			
			if(Input.GetKeyDown(KeyCode.Q))
			{
				OnPressWeapon(0);
			}
			
			if(Input.GetKeyUp(KeyCode.Q))
			{
				OnReleaseWeapon(0);
			}
			
			if(Input.GetKeyDown(KeyCode.C))
			{
				OnPressShield(0);
			}
			
			if(Input.GetKeyUp(KeyCode.C))
			{
				OnReleaseShield(0);
			}
		}
	}

	private Vector2 lastFingerPos;

	private SmoothCamera smoothCam;

	private Renderer lastHideObj;

	void LateUpdate () 
	{
		if(member)
		{
			RobotMove bodyMove = member.bodyMove;
			
			var scroll = Input.GetAxis("Mouse ScrollWheel");

			// Scrolling forward moves the camera closer, by 0.4 per scroll unit.
			cameraDis += -scroll * 0.4f;
			cameraDis = Mathf.Min(cameraDis, cameraDisMax);
			cameraDis = Mathf.Max(cameraDis, cameraDisMin);

			float accY = Input.acceleration.y;
			
			if(!boolLockEnemy)
			{
				// Desktop turns by mouse X. Mobile turns by tilt past a 0.05 dead zone, clamped to
				// ±0.4 and scaled by turnSpeed: tilt 0.3 with turnSpeed 10 lowers rotY by 3
				// degrees per frame.
				if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
				{
					bodyMove.rotY += Input.GetAxis("Mouse X");
				}
				else
				{
					if(Mathf.Abs(accY) > 0.05f)
					{
						accY = Mathf.Clamp(accY, -0.4f, 0.4f);
						bodyMove.rotY += -accY * turnSpeed;
					}
				}
				
				// The C# remainder keeps the sign, so rotY stays between -360 and 360.
				bodyMove.rotY = bodyMove.rotY % 360;
			}
			else
			{
				if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
				{
					bodyMove.rotY += Input.GetAxis("Mouse X");
				}
				else
				{
					// While locked on mobile, a tilt beyond 0.4 breaks the lock. A smaller tilt
					// offsets yaw from lockEnemyRot by up to ±27 degrees (0.3 × 90), eased 20% per
					// frame.
					if(Mathf.Abs(accY) > 0.4)
					{
						member.focusEnemy = null;
						boolLockEnemy = false;
					}
					else
					{
						accY = Mathf.Clamp(accY, -0.3f, 0.3f);

						bodyMove.rotY = Mathf.LerpAngle(bodyMove.rotY, lockEnemyRot - accY * 90, 0.2f);
					}
				}
			}
			
			if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			{
				bodyMove.pitch += Input.GetAxis("Mouse Y");
				bodyMove.pitch = Mathf.Clamp(bodyMove.pitch, -5f, 15f);
			}
			else
			{
				// Tilt maps to a 0..1 value and then to a target pitch from -5 to 15:
				// acceleration.x of -0.4 gives 0.5, which gives a target of 5.
				float accX = -(Input.acceleration.x + 0.2f) / 0.4f;
				accX = Mathf.Clamp(accX, 0f, 1f);
				
				bodyMove.pitch = Mathf.Lerp(bodyMove.pitch, accX*20-5f, 0.3f);
			}
			
			// The view direction is Vector3.left pitched about the forward axis by the body pitch
			// minus cameraPitch, then yawed by rotY.
			Quaternion pitchRot = Quaternion.AngleAxis(bodyMove.pitch - cameraPitch, Vector3.forward);
			Quaternion yawRot = Quaternion.AngleAxis(bodyMove.rotY, Vector3.up);
			
			Vector3 camDir = pitchRot * Vector3.left;
			camDir = yawRot * camDir;

			Vector3 lookPos = bodyMove.leg.transform.localToWorldMatrix.MultiplyPoint3x4(lookOffset);
			
			RaycastHit hit;
			
			// Anything on a non-excluded layer within cameraDis along the view direction counts as
			// blocking the camera.
			if(Physics.Raycast(lookPos, camDir, out hit, cameraDis, camLayerMask))
			{
				// Uses the collider's own renderer, or its parent's when the collider has none.
				var hideObj = hit.collider.renderer;
				if(!hideObj && hit.collider.transform.parent)
				{
					hideObj = hit.collider.transform.parent.renderer;
				}	
				
				// The previous object's materials must be restored before savedMaterials is
				// overwritten with the new object's.
				if(hideObj != lastHideObj && lastHideObj)
				{
					lastHideObj.materials = savedMaterials.ToArray();
				}
				
				// On a new blocking object, its materials are saved and every slot is replaced
				// with transparentMat, keeping the slot count.
				if(hideObj != lastHideObj && hideObj)
				{
					savedMaterials.Clear();
					
					foreach(var mat in hideObj.materials)
					{
						savedMaterials.Add(mat);
					}
					
					var tmpMats = new Material[hideObj.materials.Length];
					for(int i=0; i<tmpMats.Length; i++)
					{
						tmpMats[i] = transparentMat;
					}
					
					hideObj.materials = tmpMats;
				}
				
				lastHideObj = hideObj;
			}
			else
			{
				// Once nothing blocks the view, the saved materials go back on the last hidden
				// object.
				if(lastHideObj)
				{
					lastHideObj.materials = savedMaterials.ToArray();
				}
				
				lastHideObj = null;
			}
			
			smoothCam.SetTarget(lookPos, -camDir * cameraDis);
		}
	}

	/// <summary>
	/// An attacker becomes the focus only when there is none yet, so the first attacker is kept.
	/// </summary>
	public void BeenAttack(RobotMember attacker)
	{
		if(!member.focusEnemy)
		{
			member.focusEnemy = attacker;
		}
	}

	/// <summary>
	/// True while FixedUpdate steers the yaw toward focusEnemy; lockEnemyRot is the yaw the lock is
	/// tracking.
	/// </summary>
	bool boolLockEnemy;
	float lockEnemyRot;

	public Material transparentMat;
	void FixedUpdate()
	{
		if(!member) return;

		if(!member.boolDie)
		{
			// Walks along the stick's dominant axis only: an offset of (0.6, 0.2) walks (0.6, 0).
			if(Mathf.Abs(stick.absOffset.x) > Mathf.Abs(stick.absOffset.y))
			{
				member.bodyMove.Walk(stick.offset.x, 0f);
			}
			else
			{
				member.bodyMove.Walk(0f, stick.offset.y);
			}

			powerBar3D.Percent = member.power / member.maxPower;
			fuelBar3D.Percent = member.fuel / member.maxFuel;
		}

		//Health
		if(healthValue != Mathf.CeilToInt(member.health))
		{
			// Runs only when the rounded-up health changes. healthValue starts at 0, so the first
			// step with positive health refreshes the bar and the text; this runs after death too.
			healthBarMat.SetFloat("_Percent", member.health / member.maxHealth);

			healthValue = Mathf.CeilToInt(member.health);
			healthText.text = healthValue.ToString();
		}

		// The enemy bar slides in when a focus appears and out when it is lost; the flag stops
		// each animation restarting every step.
		if(!boolShowEnemyBar && member.focusEnemy)
		{
			enemyBar3D.transform.parent.animation.Play("Down");
			boolShowEnemyBar = true;
		}
		else if(boolShowEnemyBar && !member.focusEnemy)
		{
			enemyBar3D.transform.parent.animation.Play("UP");
			boolShowEnemyBar = false;
		}

		if(member.focusEnemy)
		{
			enemyBar3D.Percent = member.focusEnemy.health / member.focusEnemy.maxHealth;
		}

		// The 3D stick leans up to 15 degrees per axis at full offset.
		stick3D.localRotation = defaultStickRot * Quaternion.AngleAxis(-stick.offset.x * 15f, Vector3.forward) * Quaternion.AngleAxis(-stick.offset.y * 15f, Vector3.right);

		// A dead focus is dropped before the lock logic, so the lock ends in this same step.
		if(member.focusEnemy && member.focusEnemy.boolDie)
		{
			member.focusEnemy = null;
		}
		
		if(!boolLockEnemy && member.focusEnemy)
		{
			boolLockEnemy = true;

			// A lock starts on the first step that has a focus and records the current yaw.
			lockEnemyRot = member.bodyMove.rotY;
		}

		if(boolLockEnemy)
		{
			// Turning more than 120 degrees away from the tracked yaw breaks the lock.
			if(Mathf.Abs(lockEnemyRot - member.bodyMove.rotY) > 120)
			{
				member.focusEnemy = null;
				boolLockEnemy = false;
			}
			else if(member.focusEnemy)
			{
				var toEnemy = member.focusEnemy.bodyMove.legRigid.position - member.bodyMove.legRigid.position;
				var flatToEnemy = new Vector3(toEnemy.x, 0, toEnemy.z);

				// Steering happens only when the flat distance is more than √2 (about 1.41) units.
				if(flatToEnemy.sqrMagnitude > 2)
				{
					// An enemy along +z gives -90, and one along -z gives 90.
					float ang = -Vector3.Angle(flatToEnemy, Vector3.right);
					
					if(toEnemy.z <= 0)
					{
						ang = -ang;
					}
					
					// Without wrap-around, deltaRot is 20% of the gap: a lock of 0 and an ang of
					// -90 give a rot of -72 and a deltaRot of -18. The body and the lock both move
					// by that amount.
					float rot = Mathf.LerpAngle(lockEnemyRot, ang, 0.8f);
					
					float deltaRot = ang - rot;
					
					member.bodyMove.rotY += deltaRot;
					lockEnemyRot += deltaRot;
				}
			}
			else
			{
				boolLockEnemy = false;
			}
		}

		// The weapon icon checks only the first weapon, and the shield icon lights whenever power
		// is above zero.
		superIcon.Toggle(member.animSet.superAttack.IsEnoughFuel());
		weaponIcon.Toggle(member.weapons.Count > 0 && member.weapons[0].IsEnoughFuel());
		shieldIcon.Toggle(member.power > 0);

		Shader.SetGlobalMatrix("_BodyMat", member.bodyMove.leg.worldToLocalMatrix);
	}

	bool boolShowEnemyBar;

	/// <summary>
	/// Last health shown, rounded up.
	/// </summary>
	int healthValue;
}
