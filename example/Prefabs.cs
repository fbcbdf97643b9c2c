// What the lab and the arena share: cameras, input, common prefabs, dialogs, the help shell, and
// the body and part prefabs that robots are built from.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

static partial class Scenes
{
	// The UI camera is orthographic, 100 px to a unit, far behind the world so the main camera's rays miss its objects.
	public static Camera mainCamera, uiCamera, focusCamera;
	public static RobotObjSelectUI robotObjSelect;
	public static HelpManager help;
	// The lab's /UICamera/Coins (a button; its child "text" shows the coins).
	public static Button3D coinsButton;

	// Local position under /UICamera of the screen pixel (x, y), depth units in front of it.
	public static Vector3 UIPos(float x, float y, float depth = 5) { return new Vector3((x - 480) / 100f, (y - 320) / 100f, depth); }

	// A 3D button: a box with TouchObj and Button3D (Button3D needs its TouchObj first).
	public static Button3D Button(string name, Transform parent, Vector3 pos, string layer = "3DUI", Vector3? size = null)
	{
		GameObject go = Build.Box(name, parent, pos, size ?? new Vector3(0.8f, 0.4f, 0.1f), layer);
		Build.Add<TouchObj>(go);
		return Build.Add<Button3D>(go);
	}

	// A text with a renderer, as the engine's TextMesh has.
	public static TextMesh Label(string name, Transform parent, Vector3 pos, string text = "")
	{
		TextMesh t = Build.Text(name, parent, pos, text);
		Build.Add<MeshRenderer>(t.gameObject);
		return t;
	}

	// A help page; the scene sets infors[i].obj and focusTouches[i] as it needs.
	public static HelpManager.Page Page(string name, int touches = 0, bool hideNext = false, params string[] keys)
	{
		var infors = new HelpManager.Infor[keys.Length];
		for (int i = 0; i < keys.Length; i++) infors[i] = new HelpManager.Infor { key = keys[i] };
		return new HelpManager.Page { name = name, infors = infors, focusTouches = new TouchObj[touches], boolHideNextButton = hideNext };
	}

	public static HelpManager.State HelpState(string name, params HelpManager.Page[] pages)
	{
		var state = new HelpManager.State { name = name, pages = pages };
		var states = new List<HelpManager.State>(help.states) { state };
		help.states = states.ToArray();
		return state;
	}

	public static void Common(bool lab)
	{
		Cameras(lab);
		CommonObjects();
		Dialogs(lab);
		RobotPrefabs();
	}

	static void Cameras(bool lab)
	{
		GameObject container = Build.Obj("Camera Container", null, new Vector3(0, 3, -10));
		container.transform.rotation = Quaternion.Euler(10, 0, 0);
		Build.Add<AudioSource>(container);
		GameObject main = Build.Obj("Main Camera", container.transform);
		main.tag = "MainCamera";
		mainCamera = Build.Add<Camera>(main);
		// Its bloom hands the frame to the glass materials (the energy shield's, added with the parts) as their back surface.
		Build.Add<BloomEffect>(main, b => { b.transparentCamera = mainCamera; b.glassMats = new List<Material>(); });

		GameObject ui = Build.Obj("UICamera", null, new Vector3(0, 0, -1000), "UI");
		uiCamera = Build.Add<Camera>(ui, c => { c.orthographic = true; c.orthographicSize = 3.2f; c.depth = 1; c.cullingMask = UIMask("3DUI", "UI"); });
		GameObject focus = Build.Obj("FocusCamera", ui.transform, Vector3.zero, "FocusUI");
		focusCamera = Build.Add<Camera>(focus, c => { c.orthographic = true; c.orthographicSize = 3.2f; c.depth = 3; c.cullingMask = UIMask("FocusUI", "Focus3D"); c.enabled = false; });
		if (lab)
		{
			coinsButton = Button("Coins", ui.transform, UIPos(860, 600), "UI");
			Label("text", coinsButton.transform, new Vector3(0, 0, -0.6f), "0");
		}
		Build.Add<InputManager>(Build.Obj("InputManager")).ui3DCamera = uiCamera;
	}

	static int UIMask(params string[] layers)
	{
		int mask = 0;
		foreach (string l in layers) mask |= 1 << LayerMask.NameToLayer(l);
		return mask;
	}

	static void CommonObjects()
	{
		Transform ui = uiCamera.transform;
		GameObject go = Build.Obj("CommonPrefabs");
		Build.Add<CommonPrefabs>(go, c =>
		{
			c.stoneBreakSound = EngineHost.MakePrefab(Build.Add<AudioSource>(Build.Obj("StoneBreakSound"), a => a.clip = new AudioClip { name = "stoneBreak" }).gameObject);
			GameObject ball = Build.Obj("Joint Ball");
			Build.Add<ParticleSystem>(ball); Build.Add<MeshRenderer>(ball); Build.Add<JointBall>(ball).enabled = false;
			c.jointBall = EngineHost.MakePrefab(ball);
			c.FingerPoint = Build.Obj("FingerPoint", ui, UIPos(480, 320));
			c.FingerPoint.SetActiveRecursively(false);
			GameObject hit = Build.Obj("HitText");
			Build.Add<TextMesh>(hit); Build.Add<MeshRenderer>(hit);
			c.hitText = Build.Add<HitText>(EngineHost.MakePrefab(hit));
			GameObject particle = Build.Obj("HitParticle");
			Build.Add<ParticleSystem>(particle); Build.Add<MeshRenderer>(particle);
			c.hitEffect = Build.Add<HitParticle>(EngineHost.MakePrefab(particle));
			c.buttonSound = new AudioClip { name = "button" };
			c.warrningSound = new AudioClip { name = "warrning" };
			c.superAttackSound = new AudioClip { name = "superAttack" };
			c.lowFrictionPhysxMat = new PhysicMaterial { name = "lowFriction" };
			c.dropPhysxMat = new PhysicMaterial { name = "drop" };
			GameObject point = Build.Box("AttachPoint", null, default(Vector3), Vector3.one * 0.1f);
			c.attachPoint = EngineHost.MakePrefab(point);
			c.cameraFocusUI = focusCamera;
		});
		robotObjSelect = Build.Add<RobotObjSelectUI>(Build.Obj("RobotObjSelectUI"), r =>
		{
			r.commonPrefabs = new List<GameObject>(); r.weaponPrefabs = new List<GameObject>(); r.corePrefabs = new List<GameObject>();
		});
		Build.Add<TimeManager>(Build.Obj("TimeManager"));
		Build.Add<WarrningUI>(Label("WarrningUI", ui, UIPos(480, 480)).gameObject);
		Build.Add<TestCase>(Label("TestCase", ui, UIPos(100, 500)).gameObject);

		GameObject helpGo = Build.Obj("HelpManager", ui, UIPos(480, 320, 2), "FocusUI");
		// Where the focus camera shows it: a page text with no object to follow stays there.
		GameObject infor = Build.Obj("Infor", null, helpGo.transform.position, "FocusUI");
		Build.Add<TextMesh>(infor); Build.Add<MeshRenderer>(infor);
		help = Build.Add<HelpManager>(helpGo, h =>
		{
			h.nextButton = Button("Next", ui, UIPos(880, 60, 2), "FocusUI");
			h.inforPrefab = EngineHost.MakePrefab(infor);
			h.states = new HelpManager.State[0];
		});
	}

	// Dialogs on the Popup layer, in front of the UI camera and the title panel; their buttons sit before their backs.
	// The lab's coin dialog writes the coins on the Coins button; the arena's on its own label.
	static void Dialogs(bool lab)
	{
		Transform ui = uiCamera.transform;
		GameObject mask = Build.Box("BackMask", ui, UIPos(480, 320, 8), new Vector3(9.6f, 6.4f, 0.01f), "Popup");
		mask.collider.enabled = false;
		mask.renderer.enabled = false;
		Build.Add<BackMask>(mask);

		GameObject q = Dialog("QuestionDlg");
		Build.Add<QuestionDlg>(q, d =>
		{
			d.okBtn = Button("OK", q.transform, new Vector3(-0.25f, -0.3f, -1), "Popup", new Vector3(0.3f, 0.2f, 0.5f));
			d.cancelBtn = Button("Cancel", q.transform, new Vector3(0.25f, -0.3f, -1), "Popup", new Vector3(0.3f, 0.2f, 0.5f));
			d.content = Label("content", q.transform, new Vector3(0, 0.1f, -1));
			d.enabled = false;
		});
		HideDialog(q);

		GameObject p = Dialog("PromptDlg");
		Build.Add<PromptDlg>(p, d =>
		{
			d.okBtn = Button("OK", p.transform, new Vector3(0, -0.3f, -1), "Popup", new Vector3(0.3f, 0.2f, 0.5f));
			d.content = Label("content", p.transform, new Vector3(0, 0.1f, -1));
			d.enabled = false;
		});
		HideDialog(p);

		GameObject coin = Dialog("CoinDlg");
		Build.Add<CoinDlg>(coin, d =>
		{
			d.doubleCoinBtn = Button("DoubleCoin", coin.transform, new Vector3(-0.25f, -0.3f, -1), "Popup", new Vector3(0.3f, 0.2f, 0.5f));
			d.cancelBtn = Button("Cancel", coin.transform, new Vector3(0.25f, -0.3f, -1), "Popup", new Vector3(0.3f, 0.2f, 0.5f));
			d.account = lab ? coinsButton.GetComponentInChildren<TextMesh>() : Label("account", coin.transform, new Vector3(0, 0.1f, -1));
		});
	}

	static GameObject Dialog(string name) { return Build.Box(name, uiCamera.transform, UIPos(480, 320, 2), new Vector3(4, 3, 0.1f), "Popup"); }

	// Awake runs on the active dialog; Show turns its back and children on.
	static void HideDialog(GameObject dlg)
	{
		dlg.renderer.enabled = false;
		dlg.collider.enabled = false;
		for (int i = 0; i < dlg.transform.childCount; i++) dlg.transform.GetChild(i).gameObject.SetActiveRecursively(false);
	}

	// A blank sound or effect object, kept as a prefab.
	static GameObject Sound(string name) { return EngineHost.MakePrefab(Build.Add<AudioSource>(Build.Obj(name), a => a.clip = new AudioClip { name = name }).gameObject); }
	static GameObject Effect(string name) { GameObject go = Build.Obj(name); Build.Add<ParticleSystem>(go); Build.Add<MeshRenderer>(go); return EngineHost.MakePrefab(go); }

	static void Sounds(MeleeObj m)
	{
		m.bodySound = Sound("bodySound"); m.metalSound = Sound("metalSound"); m.shieldSound = Sound("shieldSound"); m.breakSound = Sound("breakSound");
		m.trial2 = Effect("trail");
		m.objtype = m is BulletObj ? GameObjType.Bullet : GameObjType.Melee;
	}

	// A part: a box of its size at scale 1 with its GameObj and AttachObj; points are attach slots on
	// the faces of the unit box, which the size scales.
	static T Part<T>(string name, Vector3 size, string title, int stock, int coins, float weight, System.Action<T> set = null, params Vector3[] points) where T : GameObj
	{
		GameObject go = SizedBox(name, null, default(Vector3), size);
		T part = Build.Add(go, set);
		Build.Add<AttachObj>(go, a => { a.title = title; a.defaultNum = stock; a.coinCost = coins; a.weight = weight; });
		foreach (Vector3 p in points) Point(go.transform, Vector3.Scale(p, size));
		EngineHost.MakePrefab(go);
		return part;
	}

	// An attach slot on the face at local p, facing out of it.
	static void Point(Transform part, Vector3 p)
	{
		GameObject point = Build.Obj("AttachPoint", part, p);
		point.transform.rotation = part.rotation * Quaternion.LookRotation(p.normalized, p.normalized == Vector3.up ? Vector3.forward : Vector3.up);
		Build.Add<AttachPoint>(point);
	}

	// Kept far below the arena: each weapon's warm-up copy (Weapon.Start) appears where the prefab is.
	static T Bullet<T>(string name, float size, float range, GameObject explosion = null) where T : BulletObj
	{
		GameObject go = Build.Box(name, null, new Vector3(0, -100, 0), Vector3.one * size, "Bullet");
		Build.Add<Rigidbody>(go);
		// A rocket's drag lets its thrust steer it to the enemy it turns to.
		if (typeof(T) == typeof(Rocket)) { go.rigidbody.drag = 2; Build.Add<ConstantForce>(go, f => { f.relativeForce = Vector3.forward * 20; f.enabled = false; }); }
		return Build.Add<T>(EngineHost.MakePrefab(go), b => { Sounds(b); b.soundPrefab = Sound(name + "Sound"); b.explosion = explosion ?? Effect(name + "Explosion"); b.damageRange = range; b.baseDamage = 5; });
	}

	static Vector3[] Faces(float x, float y, float z) { return new[] { new Vector3(x, 0, 0), new Vector3(-x, 0, 0), new Vector3(0, y, 0), new Vector3(0, 0, z), new Vector3(0, 0, -z) }; }

	// The body (Leg carrying Shoulder) and the parts, named as the robot files name them.
	static void RobotPrefabs()
	{
		// The blast that a dying robot and a bursting cannon ball leave, kept far below like the bullets: a
		// trigger sphere whose ForceWave pushes the bodies in it.
		GameObject blast = Effect("explosion");
		blast.transform.position = new Vector3(0, -100, 0);
		blast.layer = LayerMask.NameToLayer("Ignore Raycast");
		Build.Add<SphereCollider>(blast, c => { c.isTrigger = true; c.radius = 2; });
		Build.Add<ForceWave>(blast);
		GameObject body = Build.Obj("Body");
		body.tag = "Body";
		GameObject leg = SizedBox("Leg", body.transform, new Vector3(0, 0.3f, 0), new Vector3(1, 0.6f, 1));
		// The drag stands for the ground's friction: a pushed robot that does not walk comes to rest.
		Build.Add<Rigidbody>(leg).drag = 4;
		Build.Add<ConfigurableJoint>(leg, j => { j.slerpDrive = new JointDrive { mode = JointDriveMode.Position, positionSpring = 6000, maximumForce = float.PositiveInfinity }; });
		Build.Add<LegRotator>(leg);
		ConnectParts legPart = Build.Add<ConnectParts>(leg, c => { c.baseHpAdd = 50; c.basePowerAdd = 100; c.baseFuelAdd = 100; });
		AttachObj legObj = Build.Add<AttachObj>(leg, a => { a.title = "Leg"; a.weight = 0; a.boolCanScale = false; });
		GameObject shoulder = SizedBox("Shoulder", body.transform, new Vector3(0, 0.8f, 0), new Vector3(1.2f, 0.4f, 0.6f));
		Build.Add<Rigidbody>(shoulder);
		Build.Add<ConfigurableJoint>(shoulder, j => { j.connectedBody = leg.rigidbody; j.axis = Vector3.forward; j.slerpDrive = new JointDrive { mode = JointDriveMode.Position, positionSpring = 6000, maximumForce = float.PositiveInfinity }; });
		Build.Add<Rotator>(shoulder).boolRecord = false;
		Build.Add<ShoulderObj>(shoulder, c => { c.baseHpAdd = 30; c.basePowerAdd = 50; c.baseFuelAdd = 50; });
		AttachObj shoulderObj = Build.Add<AttachObj>(shoulder, a => { a.title = "Shoulder"; a.weight = 0; a.boolCanScale = false; a.parent = leg.transform; });
		legObj.ChangeBindPos(shoulderObj, shoulder.transform.position);
		shoulderObj.attachRotInParent = shoulderObj.bindRotInParent;
		legObj.sons.Add(shoulderObj);
		foreach (Vector3 p in Faces(0.6f, 0.2f, 0.3f)) Point(shoulder.transform, p);
		GameObject super = Build.Obj("SuperParticle", body.transform);
		Build.Add<ParticleSystem>(super); Build.Add<MeshRenderer>(super);
		Build.Add<BodyState>(body, b => b.filename = b.robotType = b.creatorName = "");
		Build.Add<RobotMember>(body, m => { m.superParticle = super.transform; m.explosion = blast; });
		Build.Add<AnimSet>(body, a => { a.animLerpCurve = Build.Linear(); a.damageCurve = Build.Linear(); });
		Build.Add<RobotMove>(body).enabled = false;
		robotObjSelect.bodyPrefab = EngineHost.MakePrefab(body);

		var common = robotObjSelect.commonPrefabs; var weapon = robotObjSelect.weaponPrefabs; var core = robotObjSelect.corePrefabs;
		common.Add(Part<ConnectParts>("box", Vector3.one * 0.6f, "Box", 3, 10, 5, c => c.baseHpAdd = 10, Faces(0.5f, 0.5f, 0.5f)).gameObject);
		common.Add(Part<ConnectParts>("stick", new Vector3(0.2f, 0.2f, 1), "Stick", 4, 5, 2, c => c.baseHpAdd = 5, new Vector3(0, 0, 0.5f)).gameObject);
		common.Add(Part<MeleeObj>("blade", new Vector3(0.1f, 0.3f, 1.2f), "Blade", 1, 20, 5, m => { Sounds(m); m.baseDamage = 8; m.baseBreakRate = 10; m.shieldBreakRate = 5; }).gameObject);
		common.Add(Part<MeleeObj>("hammer", new Vector3(0.5f, 0.5f, 0.8f), "Hammer", 0, 30, 10, m => { Sounds(m); m.baseDamage = 15; m.baseBreakRate = 5; m.shieldBreakRate = 10; }).gameObject);

		weapon.Add(Part<Weapon>("gun", new Vector3(0.2f, 0.2f, 0.8f), "Gun", 1, 30, 8, w => { w.bulletType = Bullet<Bullet>("bullet", 0.1f, 0.5f).gameObject; w.strength = 5; w.baseBreakRate = 2; }).gameObject);
		weapon.Add(Part<Cannon>("cannon", new Vector3(0.4f, 0.4f, 1), "Cannon", 0, 60, 15, w => { w.bulletType = Bullet<CannonBall>("cannonball", 0.3f, 2, blast).gameObject; w.strength = 20; w.bulletSpeed = 20; w.shootElapse = 2; w.energyCost = 20; }).gameObject);
		weapon.Add(Part<MachineGun>("machinegun", new Vector3(0.25f, 0.25f, 0.9f), "Machine gun", 0, 50, 10, w => { w.bulletType = Bullet<Bullet>("mgbullet", 0.08f, 0.3f).gameObject; w.strength = 2; w.shootElapse = 0.1f; w.energyCost = 1; w.keyCode = KeyCode.Q; }).gameObject);
		weapon.Add(Part<RocketLauncher>("rocketlauncher", new Vector3(0.4f, 0.3f, 0.7f), "Rocket launcher", 0, 80, 15, w => { w.bulletType = Bullet<Rocket>("rocket", 0.15f, 1.5f).gameObject; w.strength = 10; w.shootElapse = 3; w.energyCost = 30; }).gameObject);
		GameObject piece = SizedBox("whippiece", null, default(Vector3), new Vector3(0.15f, 0.15f, 0.4f));
		Build.Add<Rigidbody>(piece);
		Build.Add<MeleeObj>(piece, m => { Sounds(m); m.baseDamage = 3; m.baseBreakRate = 3; });
		Build.Add<AttachObj>(piece, a => { a.title = "Whip"; a.weight = 0; a.boolCanScale = false; });
		Whip whip = Part<Whip>("whip", new Vector3(0.15f, 0.15f, 0.5f), "Whip", 0, 40, 6, w => w.whipPrefab = EngineHost.MakePrefab(piece));

		core.Add(Part<ConnectParts>("battery", new Vector3(0.4f, 0.6f, 0.4f), "Battery", 1, 20, 6, c => { c.baseHpAdd = 5; c.basePowerAdd = 50; }, Faces(0.5f, 0.5f, 0.5f)).gameObject);
		core.Add(Part<ConnectParts>("fueltank", new Vector3(0.5f, 0.5f, 0.5f), "Fuel tank", 1, 20, 6, c => { c.baseHpAdd = 5; c.baseFuelAdd = 50; }, Faces(0.5f, 0.5f, 0.5f)).gameObject);
		Thrust thrust = Part<Thrust>("thrust", new Vector3(0.3f, 0.3f, 0.6f), "Thrust", 0, 40, 5, t => { t.bulletType = Bullet<Bullet>("flame", 0.2f, 0.5f).gameObject; t.strength = 50; t.energyCost = 0.2f; t.keyCode = KeyCode.Space; });
		Build.Add<ParticleSystem>(Build.Obj("particle", thrust.transform, new Vector3(0, 0, -0.3f)));
		core.Add(thrust.gameObject);
		ShieldLauncher shield = Part<ShieldLauncher>("shield", new Vector3(0.3f, 0.3f, 0.3f), "Shield", 0, 50, 8, l => l.breakSound = Sound("shieldBreak"));
		GameObject energy = Build.Box("EnergyShield", shield.transform, new Vector3(0, 0, 0.6f), new Vector3(2.4f, 2.4f, 0.09f));
		mainCamera.GetComponent<BloomEffect>().glassMats.Add(energy.renderer.sharedMaterial = new Material(Shader.Find("Glass")));
		shield.energy = Build.Add<EnergyShield>(energy, e => e.objtype = GameObjType.Shield);
		core.Add(shield.gameObject);
		Sight sight = Part<Sight>("sight", new Vector3(0.2f, 0.2f, 0.3f), "Sight", 0, 30, 2);
		Build.Add<LineRenderer>(Build.Obj("line", sight.transform));
		Build.Add<MeshRenderer>(Build.Obj("spot", sight.transform));
		core.Add(sight.gameObject);
		weapon.Add(whip.gameObject);
		Build.Add<RobotParts>(Build.Obj("RobotParts"), p => { p.prefabs = common.Concat(weapon).Concat(core).ToList(); p.bodyPrefab = robotObjSelect.bodyPrefab; });
	}

	// The robot files of src/Resources (written to dir): each built in the lab on a new body from the parts
	// named, then saved by BodyState.Save. A part is "name on face [j]": on = 0 for the shoulder or the
	// number of an earlier part, face = the parent's face it sits on, j = jointed (swung by the attacks).
	public static void MakeRobots(string dir)
	{
		Host.Start(Path.Combine(Path.GetTempPath(), "robotlab-make-" + Path.GetRandomFileName()), "ManEditor");
		GameSave.Instance.WriteFile("/needEditorHelp", false);
		Host.Frames(5);
		Robot(dir, "tutorial/empty");
		Robot(dir, "tutorial/basic_5DC6299FE5866F716E79328147FA6E73", "box 0 up", "stick 0 right j", "blade 2 fwd", "stick 0 left j", "box 4 fwd");
		Robot(dir, "tutorial/hammer2_27F471EBC77027D0CD3EB664A1FEC853", "box 0 up", "stick 0 right j", "hammer 2 fwd", "stick 0 left j", "blade 4 fwd");
		Robot(dir, "enemy/melee/blade", "stick 0 right j", "blade 1 fwd", "stick 0 left j", "blade 3 fwd");
		Robot(dir, "enemy/melee/hammer", "box 0 up", "stick 0 right j", "hammer 2 fwd", "whip 0 left");
		Robot(dir, "enemy/gun/gun", "box 0 up", "gun 1 fwd", "gun 0 fwd", "sight 1 up");
		Robot(dir, "enemy/gun/rocket", "box 0 up", "rocketlauncher 1 fwd", "machinegun 0 fwd", "fueltank 0 back");
		Robot(dir, "enemy/boss/boss", "box 0 up", "cannon 1 left", "stick 0 right j", "hammer 3 fwd", "whip 0 left", "shield 0 fwd",
			"thrust 0 back", "battery 1 back", "sight 1 up");
	}

	static readonly Dictionary<string, Vector3> faces = new Dictionary<string, Vector3>
	{
		{ "up", Vector3.up }, { "right", Vector3.right }, { "left", Vector3.left }, { "fwd", Vector3.forward }, { "back", Vector3.back },
	};

	static void Robot(string dir, string file, params string[] parts)
	{
		MainUI.Instance.LoadRobot("");
		Host.Frames(2);
		GameObject body = GameObject.Find("/Body");
		AnimSet anims = body.GetComponent<AnimSet>();
		var made = new List<AttachObj> { body.transform.Find("Shoulder").GetComponent<AttachObj>() };
		var joints = new List<Rotator>();
		foreach (string spec in parts)
		{
			string[] w = spec.Split(' ');
			AttachObj parent = made[int.Parse(w[1])];
			Vector3 side = parent.transform.TransformDirection(faces[w[2]]);
			GameObject go = RobotObjSelectUI.Instance.CreatePrefab(w[0]);
			go.name = w[0];
			// A sight's up, along which the weapons aim, is the robot's ahead (+x).
			go.transform.rotation = Quaternion.LookRotation(side, w[0] == "sight" ? Vector3.right : Mathf.Abs(side.y) > 0.9f ? Vector3.forward : Vector3.up);
			Vector3 half = parent.GetComponent<MeshFilter>().sharedMesh.bounds.extents;
			go.transform.position = parent.transform.TransformPoint(Vector3.Scale(faces[w[2]], half)) + side * go.GetComponent<MeshFilter>().sharedMesh.bounds.extents.z;
			// As SelectItem.CreateParts puts a part from the belt on the robot.
			AttachObj ao = go.GetComponent<AttachObj>();
			parent.ChangeBindPos(ao, go.transform.position);
			ao.attachRotInParent = ao.bindRotInParent;
			go.active = false;
			ao.parent = ao.transform.parent = parent.transform;
			go.active = true;
			ao.boolNewCreate = true;
			parent.AddSon(ao);
			made.Add(ao);
			if (w.Length < 4) continue;
			// As AttachObj.OnClickJointBtn makes a part jointed.
			go.AddComponent<Rigidbody>();
			Rotator rotator = go.AddComponent<Rotator>();
			rotator.Start();
			anims.NotifyAddJoint(rotator);
			joints.Add(rotator);
		}
		Host.Frames(2);
		// Each attack swings the jointed parts and back.
		foreach (TimeAnim anim in anims.attackAnims.Concat(new[] { anims.superAttack }))
		{
			foreach (Rotator r in joints) r.angle = new Vector3(0, 60, 0);
			anim.AddFrame(0.3f);
			foreach (Rotator r in joints) r.angle = Vector3.zero;
			anim.AddFrame(0.6f);
		}
		// Saved beside the save file, not in robotsDir, which wants the tutorial robots made here.
		BodyState state = body.GetComponent<BodyState>();
		state.filename = Application.persistentDataPath + "/robot_.bytes";
		string saved = state.Save(), target = Path.Combine(dir, file + ".bytes");
		Directory.CreateDirectory(Path.GetDirectoryName(target));
		File.Copy(saved, target, true);
		Debug.Log("robot " + file + ": " + (parts.Length + 2) + " parts");
	}
}
