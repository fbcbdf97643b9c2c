/*
 * Builds the arena scene in code by creating objects with the Build helpers and filling the game
 * scripts' fields with what they create. Arena runs the builders in a fixed order and ends with
 * ArenaHelp, which reads the RobotUI that FightUI returned. ArenaHelp also finds CoinDlg under the
 * UI camera, which none of these builders create. Small helpers make the repeated pieces:
 * touchable boxes, shapes that only show, birth points, drops, number labels and trigger boxes.
 * Objects that should start unseen are hidden only after their fields are set, so the scripts
 * still hold references to them.
 */
using System.Collections.Generic;
using UnityEngine;

static partial class Scenes
{
	// The arena: the title panel, the level and wave managers, the fight's UI and dialogs, and the
	// items of /Dynamic that each won level brings back.
	public static void Arena()
	{
		Common(lab: false);
		TitlePanel();
		// The returned RobotUI is kept for ArenaHelp, which needs its stick, attack pad, state
		// panel and supply buttons.
		RobotUI robotUI = FightUI();
		Managers();
		ArenaDialogs();
		World();
		ArenaHelp(robotUI);
	}

	/// <summary>
	/// Build.Box gives the mesh, renderer and collider, and the added TouchObj lets the box take
	/// touches. The caller gets the TouchObj and reaches the box through its gameObject or
	/// transform.
	/// </summary>
	static TouchObj TouchBox(string name, Transform parent, Vector3 pos, Vector3 size)
	{
		return Build.Add<TouchObj>(Build.Box(name, parent, pos, size));
	}

	static void HideChildren(Transform t)
	{
		// Only direct children and their subtrees are turned off; t stays active, so the component
		// on t keeps running and keeps its references to the hidden pieces.
		for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActiveRecursively(false);
	}

	// A box that shows but takes no touches.
	static GameObject Shape(string name, Transform parent, Vector3 pos, Vector3 size)
	{
		GameObject go = Build.Box(name, parent, pos, size);
		// The renderer stays on, so the box draws, but raycasts from touches pass through it to
		// whatever lies behind.
		go.collider.enabled = false;
		return go;
	}

	// The title panel on the Popup layer, in front of everything; its back board starts the game.
	static void TitlePanel()
	{
		GameObject panel = Build.Obj("MainPanel", uiCamera.transform, UIPos(480, 320, 3), "Popup");
		Transform t = panel.transform;
		Vector3 buttonSize = new Vector3(0.8f, 0.5f, 0.1f);
		Build.Add<MainPanel>(panel, p =>
		{
			// The 9.6 by 6.4 board sits 0.5 further along local z than the buttons, at z 0, so a
			// tap that misses every button lands on it.
			p.backBoard = TouchBox("backBoard", t, new Vector3(0, 0, 0.5f), new Vector3(9.6f, 6.4f, 0.1f));
			p.rateButton = TouchBox("rateButton", t, UIPos(580, 60, 0), buttonSize);
			p.facebookBtn = TouchBox("facebookBtn", t, UIPos(700, 60, 0), buttonSize);
			p.twitterBtn = TouchBox("twitterBtn", t, UIPos(820, 60, 0), buttonSize);
			p.creditBtn = TouchBox("creditBtn", t, UIPos(120, 60, 0), buttonSize);
			p.upperBoard = TouchBox("upperBoard", t, UIPos(480, 610, 0), new Vector3(4, 0.4f, 0.1f));
			// Its only clip becomes the default clip, because Build.Anim makes the first clip the
			// default when none is set.
			Build.Anim(p.upperBoard.gameObject, Build.Clip("StartUpperBarDown", 0.5f));
			p.creditBoard = Shape("creditBoard", t, new Vector3(0, 0, 0.2f), new Vector3(6, 4, 0.1f));
			Label("text", p.creditBoard.transform, new Vector3(0, 0, -1), "Robot Lab: made with love");
			// The credit board and its label are built first and then turned off, so MainPanel
			// holds a reference to a board that starts hidden.
			p.creditBoard.SetActiveRecursively(false);
			p.tapText = Label("tapText", t, UIPos(480, 200, 0), "Tap to start").gameObject;
			p.title = Label("title", t, UIPos(480, 420, 0), "Robot Lab").gameObject;
			p.bar = Shape("bar", t, UIPos(480, 360, 0.1f), new Vector3(6, 0.1f, 0.1f));
			Build.Add<AutoRot>(p.bar).speed = 0.05f;
			p.copyRight = Label("copyRight", t, UIPos(480, 20, 0), "(c) Robot Lab").gameObject;
		});

		GameObject tap = Build.Obj("TapJoyDlg", uiCamera.transform, UIPos(480, 320, 2), "Popup");
		Build.Add<TapJoyDlg>(tap, d =>
		{
			d.okBtn = Button("OK", tap.transform, new Vector3(0, -0.8f, -0.5f), "Popup");
			d.content = Label("content", tap.transform, new Vector3(0, 0.3f, -0.5f));
			d.blackBack = Shape("blackBack", tap.transform, new Vector3(0, 0, 0.5f), new Vector3(9.6f, 6.4f, 0.01f));
			d.back = Build.Box("back", tap.transform, Vector3.zero, new Vector3(4, 3, 0.1f));
		});
		// Hides OK, content, blackBack and back but leaves TapJoyDlg's own object active, with its
		// fields already filled.
		HideChildren(tap.transform);
	}

	// RobotUI's pads, stick, icons and bars on the 3DUI layer; SmoothCamera waits on its object
	// until the title panel goes.
	static RobotUI FightUI()
	{
		GameObject go = Build.Obj("RobotUI", uiCamera.transform, UIPos(480, 320, 5), "3DUI");
		Transform t = go.transform;
		Build.Add<SmoothCamera>(go, c => c.enabled = false);
		Vector3 padSize = new Vector3(0.9f, 0.9f, 0.1f), iconSize = new Vector3(0.5f, 0.5f, 0.1f), barSize = new Vector3(2.6f, 0.15f, 0.1f);
		return Build.Add<RobotUI>(go, r =>
		{
			// The stick is a 2 by 2 touch box with the Joystick on the same object. stick3D is
			// drawn at the same screen spot, 0.2 nearer, and has no collider, so touches still
			// reach the pad.
			TouchObj stick = TouchBox("Stick", t, UIPos(130, 130, 0), new Vector3(2, 2, 0.1f));
			r.stick = Build.Add<Joystick>(stick.gameObject);
			r.stick3D = Shape("Stick3D", t, UIPos(130, 130, -0.2f), new Vector3(0.6f, 0.6f, 0.6f)).transform;
			r.attackPad = TouchBox("AttackPad", t, UIPos(620, 200, 0), new Vector3(4, 3.2f, 0.1f));
			r.superPad = TouchBox("SuperPad", t, UIPos(900, 380, 0), padSize);
			r.weaponPad = TouchBox("WeaponPad", t, UIPos(900, 270, 0), padSize);
			r.shieldPad = TouchBox("ShieldPad", t, UIPos(900, 160, 0), padSize);
			// Each icon shares its pad's screen position but has no collider, so touches fall
			// through it to the pad behind.
			r.superIcon = Build.Add<ToggleIcon>(Shape("SuperIcon", t, UIPos(900, 380, -0.2f), iconSize));
			r.weaponIcon = Build.Add<ToggleIcon>(Shape("WeaponIcon", t, UIPos(900, 270, -0.2f), iconSize));
			r.shieldIcon = Build.Add<ToggleIcon>(Shape("ShieldIcon", t, UIPos(900, 160, -0.2f), iconSize));

			r.statePanel = TouchBox("StatePanel", t, UIPos(320, 570, 0), new Vector3(3, 1, 0.1f));
			r.hpUI = TouchBox("HP", t, UIPos(130, 570, 0), new Vector3(0.6f, 0.6f, 0.1f));
			r.healthBar = Shape("HealthBar", t, UIPos(320, 600, -0.2f), barSize).renderer;
			r.healthText = Label("HealthText", t, UIPos(130, 570, -0.3f));
			// The power bar and the fuel bar sit 0.1 above and 0.1 below the centre of this group.
			GameObject bars = Build.Obj("Bars", t, UIPos(320, 550, -0.2f));
			r.powerBar3D = Build.Add<ProgressBar3D>(Shape("PowerBar", bars.transform, new Vector3(0, 0.1f, 0), barSize));
			r.fuelBar3D = Build.Add<ProgressBar3D>(Shape("FuelBar", bars.transform, new Vector3(0, -0.1f, 0), barSize));
			GameObject enemyBar = Build.Obj("EnemyBar", t, UIPos(720, 600, 0));
			Build.Anim(enemyBar, Build.Clip("UP", 0.3f), Build.Clip("Down", 0.3f));
			r.enemyBar3D = Build.Add<ProgressBar3D>(Shape("Bar", enemyBar.transform, Vector3.zero, barSize));

			GameObject esc = TouchBox("ESC", t, UIPos(50, 600, 0), new Vector3(0.6f, 0.6f, 0.1f)).gameObject;
			// escButton is the Animation on an "Icon" child that has no mesh, not on the ESC touch
			// box itself.
			r.escButton = Build.Anim(Build.Obj("Icon", esc.transform), Build.Clip("ButtonDown3D", 0.1f), Build.Clip("ButtonUp3D", 0.1f));
			r.supplyPanel = Supply(t);

			GameObject trail = Build.Obj("FingerTrail");
			Build.Add<LineRenderer>(trail);
			r.fingerTrailPrefab = EngineHost.MakePrefab(trail);
			// This object has no parent to inherit a layer from, so the 3DUI layer is passed
			// explicitly.
			GameObject effect = Build.Obj("TouchEffect", null, default(Vector3), "3DUI");
			Build.Add<ParticleSystem>(effect);
			r.touchEffectPrefab = EngineHost.MakePrefab(effect);
			r.transparentMat = new Material(Shader.Find("Transparent/Diffuse"));
		});
	}

	// Slides up on a tap of the health bar; its clips' events show and hide the buy buttons.
	static SupplyPanel Supply(Transform parent)
	{
		GameObject go = Build.Obj("SupplyPanel", parent, UIPos(320, 460, 0));
		// Each pair after the length is a time and a method. SupplyUp calls Show at 0.3, the end
		// of the slide, and SupplyDown calls Hide at 0.01, almost at its start. So the buttons
		// appear once the panel is up and vanish as soon as it starts down.
		Build.Anim(go, Build.Clip("SupplyUp", 0.3f, 0.3f, "Show"), Build.Clip("SupplyDown", 0.3f, 0.01f, "Hide"));
		return Build.Add<SupplyPanel>(go, s =>
		{
			// An x of -1, 0 and 1 sets the three buy buttons one unit apart.
			s.healthBtn = BuyButton("Health", go.transform, -1);
			s.powerBtn = BuyButton("Power", go.transform, 0);
			s.fuelBtn = BuyButton("Fuel", go.transform, 1);
			s.powerActive = Button("PowerActive", go.transform, new Vector3(0, -0.6f, 0), "3DUI", new Vector3(0.5f, 0.2f, 0.1f));
			Build.Anim(s.powerActive.gameObject, Build.Clip("PowerActive", 1));
			// This runs inside the setter, after every button exists, so it hides all of them.
			HideChildren(go.transform);
		});
	}

	/// <summary>
	/// The button carries a "text" label child 1 unit nearer along z, created blank.
	/// </summary>
	static Button3D BuyButton(string name, Transform parent, float x)
	{
		Button3D b = Button(name, parent, new Vector3(x, 0, 0), "3DUI");
		Label("text", b.transform, new Vector3(0, 0, -1));
		return b;
	}

	static void Managers()
	{
		// The player's point faces yaw 0 at the origin. The enemy points below face yaw 180 from
		// the +x side, toward it.
		NetBirthPoint player = BirthPoint("PlayerBirth", Vector3.zero, 0, Team.Blue, false);
		// LevelManager gets the player's birth point and starts disabled.
		Build.Add<LevelManager>(Build.Obj("LevelManager"), m => { m.birthPoint = player; m.enabled = false; });
		Build.Add<WaveManager>(Build.Obj("WaveManager"), w =>
		{
			w.enemyTypes = new[] { "melee", "gun", "boss" };
			// Both lists have seven entries and pair by index; index 4, for example, pairs 5 with
			// 3. No maxCoNumPerWave entry is larger than its totalNumPerWave partner.
			w.totalNumPerWave = new List<int> { 2, 3, 1, 4, 5, 1, 6 };
			w.maxCoNumPerWave = new List<int> { 1, 2, 1, 2, 3, 1, 3 };
			w.birthPoints = new List<NetBirthPoint>
			{
				BirthPoint("EnemyBirth1", new Vector3(8, 0, 0), 180, Team.Red, true),
				BirthPoint("EnemyBirth2", new Vector3(7, 0, 5), 180, Team.Red, true),
				BirthPoint("EnemyBirth3", new Vector3(7, 0, -5), 180, Team.Red, true),
			};
		});
		Build.Add<RobotList>(Build.Obj("RobotList"));
		Build.Add<Account>(Build.Obj("Account"));
		Build.Add<BodyPieceManager>(Build.Obj("BodyPieceManager"));
		// Each drop is a prefab built by Drop; the array order is HP first, then Energy.
		Build.Add<CollectionSelect>(Build.Obj("CollectionSelect")).collections = new Collection[] { Drop<Collection_HP>("Collection_HP"), Drop<Collection_Energy>("Collection_Energy") };
		GameObject combo = Label("Combo", uiCamera.transform, UIPos(480, 420)).gameObject;
		Build.Add<Combo>(combo);
		// GUIText reads its transform's x and y as viewport fractions, so (0.5, 0.8) is centred,
		// 80% of the way up the screen.
		GameObject infor = Build.Obj("InforUI", null, new Vector3(0.5f, 0.8f, 0));
		Build.Add<GUIText>(infor);
		Build.Add<InforUI>(infor);
	}

	static NetBirthPoint BirthPoint(string name, Vector3 pos, float yaw, Team team, bool ai)
	{
		GameObject go = Build.Obj(name, null, pos);
		// Only the yaw is set, so a birth point never tilts.
		go.transform.rotation = Quaternion.Euler(0, yaw, 0);
		return Build.Add<NetBirthPoint>(go, b => { b.team = team; b.boolAI = ai; });
	}

	// A drop that flies to the player once it exists.
	static T Drop<T>(string name) where T : Collection
	{
		// A 0.4 cube with a Rigidbody is handed to MakePrefab. The Collection component is added
		// to what MakePrefab returns, not to the scene box.
		GameObject go = Build.Box(name, null, default(Vector3), Vector3.one * 0.4f);
		Build.Add<Rigidbody>(go);
		return Build.Add<T>(EngineHost.MakePrefab(go));
	}

	// The score and pause dialogs, on the Popup layer like the shared ones.
	static void ArenaDialogs()
	{
		// One button size is shared by both dialogs.
		Vector3 size = new Vector3(0.5f, 0.25f, 0.5f);
		GameObject score = Dialog("ScoreDlg");
		Transform s = score.transform;
		Build.Add<ScoreDlg>(score, d =>
		{
			// Next and Retry share the same position.
			d.nextButton = Button("Next", s, new Vector3(0.3f, -0.35f, -1), "Popup", size);
			d.retryButton = Button("Retry", s, new Vector3(0.3f, -0.35f, -1), "Popup", size);
			d.labButton = Button("Lab", s, new Vector3(-0.3f, -0.35f, -1), "Popup", size);
			d.doubleButton = Button("Double", s, new Vector3(0, -0.35f, -1), "Popup", size);
			d.title = Label("title", s, new Vector3(0, 0.4f, -1));
			// Each row pairs a text at x -0.3 with a bonus at x 0.3, at y 0.25, 0.15 and 0.05 for
			// kills, combo and total.
			d.killText = Number("killText", s, -0.3f, 0.25f);
			d.killBonus = Number("killBonus", s, 0.3f, 0.25f);
			d.comboText = Number("comboText", s, -0.3f, 0.15f);
			d.comboBonus = Number("comboBonus", s, 0.3f, 0.15f);
			d.totalText = Number("totalText", s, -0.3f, 0.05f);
			d.totalBonus = Number("totalBonus", s, 0.3f, 0.05f);
			d.winText = Number("winText", s, 0, -0.05f);
			d.doubleText = Number("doubleText", s, 0, -0.2f);
		});
		// The dialog is hidden only after ScoreDlg's fields are filled.
		HideDialog(score);

		GameObject pause = Dialog("PauseDlg");
		Transform p = pause.transform;
		Build.Add<PauseDlg>(pause, d =>
		{
			d.labBtn = Button("Lab", p, new Vector3(-0.3f, 0.2f, -1), "Popup", size);
			d.helpBtn = Button("Help", p, new Vector3(0.3f, 0.2f, -1), "Popup", size);
			d.retryBtn = Button("Retry", p, new Vector3(-0.3f, -0.2f, -1), "Popup", size);
			d.cancelBtn = Button("Cancel", p, new Vector3(0.3f, -0.2f, -1), "Popup", size);
			d.enabled = false;
		});
		HideDialog(pause);
	}

	/// <summary>
	/// Wraps a label in an AutoIncNum, placed 1 unit nearer along z like the dialog buttons.
	/// </summary>
	static AutoIncNum Number(string name, Transform parent, float x, float y)
	{
		return Build.Add<AutoIncNum>(Label(name, parent, new Vector3(x, y, -1)).gameObject);
	}

	// The arena's things: /Dynamic's items (breakables and pickups, made again after each win),
	// a random-robot birth point and the dead zone around it all.
	static void World()
	{
		GameObject pieces = Build.Obj("StonePieces");
		// i % 2 and i / 2 give a 2 by 2 grid. For i = 3 the offset is (0.5, 0.5, 0) * 0.5 = (0.25,
		// 0.25, 0), so four 0.5 cubes tile a 1 by 1 square.
		for (int i = 0; i < 4; i++)
			Build.Add<Rigidbody>(Build.Box("piece" + i, pieces.transform, new Vector3(i % 2 - 0.5f, i / 2 - 0.5f, 0) * 0.5f, Vector3.one * 0.5f));
		// The return value of MakePrefab is dropped; Items gets the scene object pieces itself as
		// each stone's piecePrefab.
		EngineHost.MakePrefab(pieces);

		GameObject dynamic = Build.Obj("Dynamic");
		DynamicGenerator gen = Build.Add<DynamicGenerator>(Build.Obj("Items", dynamic.transform));
		// Items is built twice. The first copy goes through MakePrefab to become the generator's
		// prefab, and the second is a live set parented under the generator.
		gen.objPrefab = EngineHost.MakePrefab(Items(pieces));
		Items(pieces).transform.parent = gen.transform;

		// RandomBirth counts each death twice: three lives bring its robot back once.
		GameObject random = Build.Obj("RandomBirth", null, new Vector3(-8, 0, 8));
		Build.Add<RandomBirth>(random, b => { b.robotFile = ""; b.team = Team.Red; b.lifeNum = 3; });

		// A 60 by 30 by 60 invisible trigger around the whole arena. The Ignore Raycast layer
		// keeps touch raycasts from hitting it.
		GameObject dead = Build.Box("DeadZone", null, new Vector3(0, 0, 0), new Vector3(60, 30, 60), "Ignore Raycast");
		dead.collider.isTrigger = true;
		dead.renderer.enabled = false;
		Build.Add<DeadZone>(dead);
	}

	static GameObject Items(GameObject pieces)
	{
		GameObject items = Build.Obj("Items");
		// Stones stand on three corners of a square 4 units out; the fourth corner, (-4, 0, -4),
		// holds the health pickup.
		foreach (Vector3 pos in new[] { new Vector3(4, 0, 4), new Vector3(4, 0, -4), new Vector3(-4, 0, 4) })
			Build.Add<BreakableItem>(Build.Box("Stone", items.transform, pos), b => { b.piecePrefab = pieces; b.objtype = GameObjType.Body; });
		// Both pickups give a point of 25.
		Build.Add<HealthPickup>(Trigger("HealthPickup", items.transform, new Vector3(-4, 0, -4))).point = 25;
		Build.Add<EnergyPickup>(Trigger("EnergyPickup", items.transform, new Vector3(0, 0, -6))).point = 25;
		return items;
	}

	static GameObject Trigger(string name, Transform parent, Vector3 pos)
	{
		// Tall enough to take in the shoulder of a robot that walks onto it.
		GameObject go = Build.Box(name, parent, pos, new Vector3(1, 2, 1), "Ignore Raycast");
		// A trigger collider reports robots that enter it without pushing them.
		go.collider.isTrigger = true;
		return go;
	}

	// The arena's tutorials: how to fight (Game), then at levels 2 and 3 the way to the lab.
	static void ArenaHelp(RobotUI r)
	{
		HelpManager.State game = HelpState("Game",
			Page("Stick", 1, false, "Game.Stick"), Page("Attack", 1, false, "Game.Attack"), Page("Supply", 6, false, "Game.Supply"));
		// r.stick is a Joystick, so its TouchObj comes from the same object. The order follows the
		// pages: stick, attack pad, state panel.
		TouchObj[] focus = { r.stick.GetComponent<TouchObj>(), r.attackPad, r.statePanel };
		for (int i = 0; i < focus.Length; i++)
		{
			game.pages[i].infors[0].obj = focus[i].transform;
			game.pages[i].focusTouches[0] = focus[i];
		}
		// The supply page's tap opens the buy buttons; they, and the coin dialog that a purchase short of
		// coins opens, take taps on that page too.
		CoinDlg coins = uiCamera.transform.Find("CoinDlg").GetComponent<CoinDlg>();
		Button3D[] supply = { r.supplyPanel.healthBtn, r.supplyPanel.powerBtn, r.supplyPanel.fuelBtn, coins.doubleCoinBtn, coins.cancelBtn };
		// Slot 0 of the supply page already holds the state panel from the loop above, so the
		// buttons fill slots 1 to 5.
		for (int i = 0; i < supply.Length; i++)
			game.pages[2].focusTouches[i + 1] = supply[i].GetComponent<TouchObj>();
		Transform next = help.nextButton.transform;
		// Each of these single-page states points its info at the help panel's next button.
		HelpState("ChangHammer", Page("Lab", 0, false, "ChangHammer.Lab")).pages[0].infors[0].obj = next;
		HelpState("ToEdit", Page("Lab", 0, false, "ToEdit.Lab")).pages[0].infors[0].obj = next;
	}
}
