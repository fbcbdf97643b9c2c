/*
 * Builds the lab scene in code: first the world (anchor, animated walls, camera drag catcher,
 * belt, time bar and rotate ball), then the panels under the UI camera, then the title panel
 * shared with the arena, and last the help pages. The static fields labBelt, labTimeBar,
 * labPlayBtn and rotateBall carry objects from LabWorld to LabUI and LabHelp, so LabWorld has to
 * run first. LabHelp finds panels by their child names under the returned UI transform. SizedBox
 * bakes a size into a mesh's vertices rather than into the transform's scale.
 */
using UnityEngine;

static partial class Scenes
{
	// The lab: the robot stands on /Anchor, seen by the main camera from its +x side (EditorCamera);
	// the belt and the time bar ride in front of that camera; the panels and dialogs are under the
	// UI camera. The scripts that the title panel turns on start disabled.
	public static void Lab()
	{
		Common(lab: true);
		LabWorld();
		Transform ui = LabUI();
		TitlePanel();
		// LabHelp runs last because it reads buttons from LabUI's panels and from the static
		// fields LabWorld set.
		LabHelp(ui);
	}

	/// <summary>
	/// Set in LabWorld and read by LabUI and LabHelp.
	/// </summary>
	static Transform labBelt, labTimeBar;
	static TouchObj labPlayBtn;

	// A unit-scaled object whose box mesh has the given size, for the robot's parts and the pieces the scripts reset to scale one.
	static GameObject SizedBox(string name, Transform parent, Vector3 pos, Vector3 size, string layer = null)
	{
		GameObject go = Build.Obj(name, parent, pos, layer);
		// Each call makes a new mesh, named after the object, from the shared box's data; the
		// shared box is left unchanged.
		Mesh box = Build.BoxMesh(), m = new Mesh { name = name };
		Vector3[] v = box.vertices;
		// Vertices are scaled per axis. For a size of (3, 0.12, 0.02), the corner (0.5, 0.5, 0.5)
		// becomes (1.5, 0.06, 0.01), while the transform keeps a scale of one.
		for (int i = 0; i < v.Length; i++) v[i] = Vector3.Scale(v[i], size);
		m.vertices = v; m.normals = box.normals; m.tangents = box.tangents; m.uv = box.uv; m.triangles = box.triangles;
		m.RecalculateBounds();
		Build.Add<MeshFilter>(go).sharedMesh = m;
		Build.Add<MeshRenderer>(go).sharedMaterial = new Material(Shader.Find("Diffuse"));
		Build.Add<BoxCollider>(go);
		return go;
	}

	/// <summary>
	/// The component's whole object tree goes inactive, but the field that holds the component
	/// still points at it.
	/// </summary>
	static void Hidden(Component c) { c.gameObject.SetActiveRecursively(false); }

	// The anchor, the walls with their clips, the camera's drag catcher, the belt and the time bar.
	static void LabWorld()
	{
		GameObject anchor = Build.Obj("Anchor", null, new Vector3(0, 0, 40));
		// A kinematic Rigidbody is not moved by physics.
		Build.Add<Rigidbody>(anchor).isKinematic = true;
		Build.Add<Anchor>(anchor);
		// The arrow has no collider and no visible renderer.
		Shape("Arrow", anchor.transform, new Vector3(0, -0.5f, 0), new Vector3(1, 0.05f, 0.2f)).renderer.enabled = false;

		GameObject scene = Build.Obj("Scene", null, anchor.transform.position);
		GameObject walls = Build.Obj("Walls", scene.transform);
		// Each clip's events come in (time, method) pairs. ToSelect has only one event, at 1.
		Build.Anim(walls,
			Build.Clip("ToScruct", 1, 0.5f, "ToStruct", 1, "ToScructEnd"),
			Build.Clip("ToAnim", 1, 0.5f, "ToAnim2", 1, "ToAnimEnd"),
			Build.Clip("ToPaint", 1, 0.5f, "ToPaint", 1, "ToPaintEnd"),
			Build.Clip("ToSelect", 1, 1, "ToSelectEnd"));
		Shape("Sphere", walls.transform, new Vector3(0, 4, 0), Vector3.one * 2).renderer.enabled = false;
		Build.Add<WallEvent>(walls, w =>
		{
			for (int i = 0; i < w.arms.Length; i++)
				w.arms[i] = Build.Anim(Shape("Arm" + i, walls.transform, Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 3, -6), new Vector3(0.3f, 3, 0.3f)),
					Build.Clip("ArmDown", 0.5f), Build.Clip("ArmUp", 0.5f));
			for (int i = 0; i < w.leafs.Length; i++)
				w.leafs[i] = Build.Anim(Shape("Leaf" + i, walls.transform, Quaternion.Euler(0, 45 * i, 0) * new Vector3(0, -1, -3), new Vector3(2, 0.1f, 2)),
					Build.Clip("LeafOpen", 0.5f), Build.Clip("LeafClose", 0.5f));
		});

		Transform container = mainCamera.transform.parent;
		// Resetting the camera's local rotation makes Background, at local z 80, lie straight
		// ahead of it.
		mainCamera.transform.localRotation = Quaternion.identity;
		// A 400 by 300 touch box far out in the camera's view catches drags that hit nothing else
		// and hands them to DragRotCamera.
		Build.Add<DragRotCamera>(TouchBox("Background", mainCamera.transform, new Vector3(0, 0, 80), new Vector3(400, 300, 1)).gameObject);

		// The belt hangs from the camera's container rather than from the camera itself.
		GameObject belt = Build.Obj("Belt", container, new Vector3(0, -0.95f, 2.5f));
		labBelt = belt.transform;
		// OnShow is called at the end of BeltUp, and OnHide at the end of BeltDown.
		Build.Anim(belt, Build.Clip("BeltUp", 0.3f, 0.3f, "OnShow"), Build.Clip("BeltDown", 0.3f, 0.3f, "OnHide"));
		TouchBox("Dai", belt.transform, Vector3.zero, new Vector3(3.6f, 0.3f, 0.02f));
		TouchBox("Side", belt.transform, new Vector3(0, -0.2f, 0), new Vector3(3.6f, 0.08f, 0.1f));
		Build.Obj("Pivot", belt.transform, new Vector3(0, 0.02f, -0.12f));
		// The belt starts disabled. Its lengthPerObj of 0.25 equals PartsSelect's distance.x.
		Build.Add<Belt>(belt, b => { b.lengthPerObj = 0.25f; b.enabled = false; });

		// Turned half round, so that its +x, where the time starts, is on the screen's left and its +z faces the camera.
		GameObject time = Build.Obj("TimeAnimUI", container, new Vector3(0, 1.1f, 2.5f));
		time.transform.localRotation = Quaternion.Euler(0, 180, 0);
		labTimeBar = time.transform;
		Build.Anim(time, Build.Clip("AnimPanelUp", 0.3f, 0.3f, "OnFinishAnim"), Build.Clip("AnimPanelDown", 0.3f));
		// Setting a parent keeps the world rotation, which would leave the bar with the inverse of
		// the half turn. Resetting its local rotation makes the bar turn along with TimeAnimUI.
		Build.Add<TouchObj>(SizedBox("Bar", time.transform, Vector3.zero, new Vector3(3, 0.12f, 0.02f))).transform.localRotation = Quaternion.identity;
		// The anchors sit at ±1.5, the bar's half width of 3.
		Build.Obj("LeftAnchor", time.transform, new Vector3(1.5f, 0, 0.05f));
		Build.Obj("RightAnchor", time.transform, new Vector3(-1.5f, 0, 0.05f));
		// Play sits at x 1.8, 0.3 past LeftAnchor, on the side the turn puts at the screen's left.
		labPlayBtn = TouchBox("Play", time.transform, new Vector3(1.8f, 0, 0), new Vector3(0.2f, 0.2f, 0.05f));
		Build.Anim(labPlayBtn.gameObject, Build.Clip("AnimPlayButtonDown", 0.1f), Build.Clip("AnimPlayButtonUp", 0.1f));
		// Each frame marker is a 0.08 cube that can be touched and dragged.
		GameObject frame = SizedBox("Frame", null, Vector3.zero, Vector3.one * 0.08f);
		Build.Add<TouchObj>(frame); Build.Add<DragButton>(frame);
		Build.Add<TimeAnimUI>(time, t =>
		{
			t.playBtn = labPlayBtn;
			t.framePrefab = EngineHost.MakePrefab(frame);
			t.normalFrameMat = new Material(Shader.Find("Diffuse")) { name = "frame" };
			t.highLightFrameMat = new Material(Shader.Find("Diffuse")) { name = "frameHighlight" };
			t.delTex = new Texture2D(1, 1);
		});

		// The joint ball around the focused part: a knob for each axis, out past the part's far end and its sides
		// (a part's forward leads away from its parent), parked out of sight.
		GameObject ball = Build.Obj("RotateBall", null, new Vector3(0, -100, 0));
		// Shape turns the collider off and the next line turns it back on, so the scale box is
		// visible and can be touched; it then starts inactive.
		GameObject scale = Shape("ScaleBox", ball.transform, new Vector3(0, -0.9f, 0.9f), Vector3.one * 0.15f);
		scale.collider.enabled = true;
		Build.Add<ScaleBox>(scale);
		scale.SetActive(false);
		// Kept in the static field because LabUI adds the joint buttons to it and LabHelp uses its
		// knobs.
		rotateBall = Build.Add<RotateBall>(ball, r =>
		{
			r.xAxis = TouchBox("xAxis", ball.transform, new Vector3(0, 0, 0.9f), Vector3.one * 0.2f);
			r.yAxis = TouchBox("yAxis", ball.transform, new Vector3(0, 0.9f, 0), Vector3.one * 0.2f);
			r.zAxis = TouchBox("zAxis", ball.transform, new Vector3(0, -0.9f, 0), Vector3.one * 0.2f);
			r.scaleBox = scale.GetComponent<ScaleBox>();
		});
	}

	static RotateBall rotateBall;

	// /UI: MainUI and EditorCamera with their buttons and every lab panel in the UI camera's view.
	static Transform LabUI()
	{
		// The UI root sits at the UI camera's position, on the UI layer, which its children
		// inherit.
		GameObject uiGo = Build.Obj("UI", null, uiCamera.transform.position, "UI");
		Transform ui = uiGo.transform;
		Build.Add<MainUI>(uiGo, m =>
		{
			m.stateBtn = Button("State", ui, UIPos(880, 200), "UI");
			Build.Anim(m.stateBtn.gameObject, Build.Clip("StateToAnim", 0.3f), Build.Clip("StateToPaint", 0.3f), Build.Clip("StateToTest", 0.3f), Build.Clip("StateToEdit", 0.3f));
			m.buyBtn = coinsButton;
			m.recycleBtn = Button("Recycle", ui, UIPos(880, 300), "UI");
			Hidden(m.recycleBtn);
			m.helpBtn = Button("Help", ui, UIPos(60, 600), "UI");
			Build.Anim(Build.Obj("Back", m.helpBtn.transform), Build.Clip("HelpBlink", 1));
			m.enabled = false;
		});
		Build.Add<EditorCamera>(uiGo, e =>
		{
			// The starting distance of 5 lies inside the 2 to 8 range.
			e.minDistance = 2; e.maxDistance = 8; e.distance = 5; e.speed = 1;
			e.rotation = new Vector2(90, -10);
			e.leftButton = TouchBox("Left", ui, UIPos(40, 320), new Vector3(0.4f, 0.6f, 0.1f));
			e.rightButton = TouchBox("Right", ui, UIPos(920, 320), new Vector3(0.4f, 0.6f, 0.1f));
			// Up and Down stand beside Left, off the centre lines where the rotate ball's knobs fall.
			e.upButton = TouchBox("Up", ui, UIPos(40, 460), new Vector3(0.6f, 0.4f, 0.1f));
			e.downButton = TouchBox("Down", ui, UIPos(40, 180), new Vector3(0.6f, 0.4f, 0.1f));
			Hidden(e.leftButton); Hidden(e.rightButton); Hidden(e.upButton); Hidden(e.downButton);
		});

		// Joint and RemoveJoint share the same screen spot and both start hidden.
		rotateBall.jointBtn = Button("Joint", ui, UIPos(880, 400), "UI");
		rotateBall.removeJointBtn = Button("RemoveJoint", ui, UIPos(880, 400), "UI");
		Hidden(rotateBall.jointBtn); Hidden(rotateBall.removeJointBtn);

		GameObject robotAttr = Build.Obj("RobotAttribute", ui, UIPos(820, 420));
		// OnShow and OnHide are called at the end of their clips.
		Build.Anim(robotAttr, Build.Clip("PentagonShow", 0.3f, 0.3f, "OnShow"), Build.Clip("PentagonHide", 0.3f, 0.3f, "OnHide"));
		Shape("Back", robotAttr.transform, Vector3.zero, new Vector3(1.2f, 1.2f, 0.01f));
		Shape("PentagonValue", robotAttr.transform, new Vector3(0, 0, -0.01f), Vector3.one);
		Shape("PentagonAdd", robotAttr.transform, new Vector3(0, 0, -0.02f), Vector3.one);
		Build.Add<RobotAttribute>(robotAttr, r =>
		{
			// The five labels sit round the pentagon: HP on top, then Power, Fuel, Weight and
			// Attack.
			r.addHPText = Label("HP", robotAttr.transform, new Vector3(0, 0.7f, -0.1f));
			r.addPowerText = Label("Power", robotAttr.transform, new Vector3(0.7f, 0.2f, -0.1f));
			r.addFuelText = Label("Fuel", robotAttr.transform, new Vector3(0.4f, -0.6f, -0.1f));
			r.weightText = Label("Weight", robotAttr.transform, new Vector3(-0.4f, -0.6f, -0.1f));
			r.attackText = Label("Attack", robotAttr.transform, new Vector3(-0.7f, 0.2f, -0.1f));
			r.enabled = false;
		});

		// Rows stack along the panel's local z, which the turn makes the screen's up.
		GameObject partsAttr = Build.Obj("PartsAttribute", ui, UIPos(140, 420));
		partsAttr.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		// The row is 0.3 deep along z, and the panel's turn shows that depth as height. With
		// itemHeight at -0.35, this leaves a 0.05 gap between rows.
		GameObject row = SizedBox("Row", null, Vector3.zero, new Vector3(1.6f, 0.05f, 0.3f), "UI");
		Build.Add<TouchObj>(row); Build.Add<Button3D>(row);
		Shape("Icon", row.transform, new Vector3(-0.6f, -0.03f, 0), new Vector3(0.25f, 0.01f, 0.25f));
		Label("Text", row.transform, new Vector3(0.2f, -0.03f, 0));
		GameObject line = Build.Obj("Line");
		// Each line is given three points.
		Build.Add<LineRenderer>(line).SetVertexCount(3);
		Build.Add<PartsAttribute>(partsAttr, p =>
		{
			p.itemHeight = -0.35f; p.itemPrefab = EngineHost.MakePrefab(row); p.linePrefab = EngineHost.MakePrefab(line);
			p.level = new Texture2D(1, 1); p.damage = new Texture2D(1, 1); p.rangeDamage = new Texture2D(1, 1);
			p.cutBody = new Texture2D(1, 1); p.cutShield = new Texture2D(1, 1); p.duable = new Texture2D(1, 1);
			p.enabled = false;
		});

		// GUIText reads (0.05, 0.9) as a viewport position near the top-left.
		Build.Add<InforUI>(Build.Add<GUIText>(Build.Obj("InforUI", null, new Vector3(0.05f, 0.9f, 0))).gameObject);

		GameObject select = Build.Obj("RobotSelect", ui, UIPos(480, 100));
		Build.Add<RobotSelectUI>(select, r =>
		{
			// The buttons sit in a line from -3 to 3: Previous, Delete, Edit, Play, Next. New sits
			// 0.6 above them, and Back is a 7-wide board behind the row.
			r.previousBtn = Button("Previous", select.transform, new Vector3(-3, 0, 0), "UI");
			r.nextBtn = Button("Next", select.transform, new Vector3(3, 0, 0), "UI");
			r.delBtn = Button("Delete", select.transform, new Vector3(-1.5f, 0, 0), "UI");
			r.newBtn = Button("New", select.transform, new Vector3(0, 0.6f, 0), "UI");
			r.playBtn = Button("Play", select.transform, new Vector3(1.5f, 0, 0), "UI");
			r.editBtn = Button("Edit", select.transform, Vector3.zero, "UI");
			r.backBtn = Shape("Back", select.transform, new Vector3(0, 0, 0.5f), new Vector3(7, 0.6f, 0.01f));
			r.enabled = false;
		});

		GameObject dlg = Dialog("NewRobotDlg");
		Build.Add<NewRobotDlg>(dlg, d =>
		{
			d.template1 = Button("Basic", dlg.transform, new Vector3(-0.3f, 0.15f, -1), "Popup", new Vector3(0.25f, 0.2f, 0.5f));
			d.template2 = Button("Hammer", dlg.transform, new Vector3(0, 0.15f, -1), "Popup", new Vector3(0.25f, 0.2f, 0.5f));
			d.emptyBtn = Button("Empty", dlg.transform, new Vector3(0.3f, 0.15f, -1), "Popup", new Vector3(0.25f, 0.2f, 0.5f));
			d.cancelBtn = Button("Cancel", dlg.transform, new Vector3(0, -0.3f, -1), "Popup", new Vector3(0.3f, 0.2f, 0.5f));
		});
		// Hidden after NewRobotDlg's buttons are assigned.
		HideDialog(dlg);

		GameObject anims = Build.Obj("AnimSet", ui, UIPos(480, 615));
		// AnimSetUI goes on Rect, not on AnimSet. Rect sits at -0.45, where Attack0 stands.
		Build.Add<AnimSetUI>(Shape("Rect", anims.transform, new Vector3(-0.45f, 0, 0.1f), new Vector3(0.8f, 0.5f, 0.01f)), a =>
		{
			a.moveAnimBtn = Button("Move", anims.transform, new Vector3(-2.25f, 0, 0), "UI");
			a.superAnimBtn = Button("Super", anims.transform, new Vector3(-1.35f, 0, 0), "UI");
			a.animButtons = new Button3D[4];
			// The buttons run 0.9 apart. Move at -2.25 and Super at -1.35 are followed by Attack0
			// to Attack3 at -0.45, 0.45, 1.35 and 2.25.
			for (int i = 0; i < 4; i++) a.animButtons[i] = Button("Attack" + i, anims.transform, new Vector3(-0.45f + 0.9f * i, 0, 0), "UI");
		});

		GameObject colors = Build.Obj("ColorPick", ui, UIPos(480, 150));
		Build.Add<ColorPick>(colors, c =>
		{
			c.mainBtn = Button("Main", colors.transform, new Vector3(-1, 0.6f, 0), "UI");
			c.subBtn = Button("Second", colors.transform, new Vector3(0, 0.6f, 0), "UI");
			c.emmitBtn = Button("Glow", colors.transform, new Vector3(1, 0.6f, 0), "UI");
			c.palette = TouchBox("Palette", colors.transform, Vector3.zero, new Vector3(3, 0.6f, 0.1f));
		});

		GameObject parts = Build.Obj("PartsSelect", ui, UIPos(480, 560));
		Build.Anim(parts, Build.Clip("ObjSelectShow", 0.3f), Build.Clip("ObjSelectHide", 0.3f));
		GameObject item = Build.Obj("SelectItem");
		// The select item gets the shared box mesh and a renderer but no collider or material.
		Build.Add<MeshFilter>(item).sharedMesh = Build.BoxMesh();
		Build.Add<MeshRenderer>(item);
		Build.Add<TouchObj>(item);
		GameObject count = Label("Count", null, Vector3.zero).gameObject;
		// The count label prefab is placed at textOff from each item.
		Build.Add<SelectItem>(item, s => { s.textPrefab = EngineHost.MakePrefab(count); s.textOff = new Vector3(0, 0, -0.9f); });
		Build.Add<PartsSelect>(parts, p =>
		{
			p.commonBtn = Button("Common", parts.transform, new Vector3(-1, 0, 0), "UI");
			p.weaponBtn = Button("Weapon", parts.transform, Vector3.zero, "UI");
			p.coreBtn = Button("Core", parts.transform, new Vector3(1, 0, 0), "UI");
			Hidden(p.commonBtn); Hidden(p.weaponBtn); Hidden(p.coreBtn);
			// labBelt must already be set by LabWorld.
			p.pivot = labBelt.Find("Pivot");
			p.belt = labBelt.GetComponent<Belt>();
			p.selectItem = EngineHost.MakePrefab(item);
			p.distance = new Vector3(0.25f, 0, 0);
		});

		Build.Add<LabHelper>(Build.Obj("LabHelper"), l => l.enabled = false);
		return ui;
	}

	// The lab's tutorial pages; LabHelper hooks the pieces it needs when it runs them.
	static void LabHelp(Transform ui)
	{
		// Both panels are found under the returned UI transform by their child names.
		RobotSelectUI select = ui.Find("RobotSelect").GetComponent<RobotSelectUI>();
		TouchObj state = ui.Find("State").GetComponent<TouchObj>(), edit = select.editBtn.GetComponent<TouchObj>();
		PartsSelect parts = ui.Find("PartsSelect").GetComponent<PartsSelect>();

		HelpManager.Page p;
		// The assignment inside the call keeps a reference to the Edit page, so its focus can be
		// set next.
		HelpState("Test", Page("Robot", 0, false, "Test.Robot"),
			p = Page("Edit", 1, false, "Test.Edit"));
		p.focusTouches[0] = edit;
		HelpManager.Page belt = Page("Belt", 2, true, "Structure.Belt"), types = Page("Types", 3, false, "Structure.Types");
		belt.focusTouches[0] = labBelt.Find("Side").GetComponent<TouchObj>();
		belt.focusTouches[1] = labBelt.Find("Dai").GetComponent<TouchObj>();
		types.focusTouches[0] = parts.commonBtn.GetComponent<TouchObj>();
		types.focusTouches[1] = parts.weaponBtn.GetComponent<TouchObj>();
		types.focusTouches[2] = parts.coreBtn.GetComponent<TouchObj>();
		// Counts match the slots filled: Belt 2 (Side, Dai) and Types 3 (the three part buttons).
		HelpState("Structure", belt, types, Page("Add", 1, true, "Structure.Add"), p = Page("Next", 1, false, "Structure.Next"));
		p.focusTouches[0] = state;

		HelpManager.Page[] anim = new HelpManager.Page[8];
		anim[0] = Page("TimeBar.1", 1, false, "Anim.TimeBar1");
		anim[1] = Page("TimeBar.2", 0, false, "Anim.TimeBar2");
		anim[2] = Page("TimeBar.3", 3, true, "Anim.TimeBar3");
		anim[3] = Page("TimeBar.4", 1, false, "Anim.TimeBar4");
		anim[4] = Page("TimeBar.5", 1, false, "Anim.TimeBar5");
		anim[5] = Page("TimeBar.6", 3, true, "Anim.TimeBar6");
		anim[6] = Page("TimeBar.7", 1, true, "Anim.TimeBar7");
		anim[7] = Page("Next", 1, false, "Anim.Next");
		// Pages 2 and 5 each have a count of 3, filled by the rotate ball's x, y and z knobs.
		foreach (int i in new[] { 2, 5 })
		{
			anim[i].focusTouches[0] = rotateBall.xAxis; anim[i].focusTouches[1] = rotateBall.yAxis; anim[i].focusTouches[2] = rotateBall.zAxis;
		}
		// Page 4 focuses the time bar and page 6 the Play button.
		anim[4].focusTouches[0] = labTimeBar.Find("Bar").GetComponent<TouchObj>();
		anim[6].focusTouches[0] = labPlayBtn;
		anim[7].focusTouches[0] = state;
		HelpState("Anim", anim);

		ColorPick colors = ui.Find("ColorPick").GetComponent<ColorPick>();
		// The count of 4 covers the palette and the three colour buttons.
		HelpManager.Page pick = Page("Color", 4, false, "Paint.Color");
		pick.focusTouches[0] = colors.palette; pick.focusTouches[1] = colors.mainBtn.GetComponent<TouchObj>();
		pick.focusTouches[2] = colors.subBtn.GetComponent<TouchObj>(); pick.focusTouches[3] = colors.emmitBtn.GetComponent<TouchObj>();
		HelpState("Paint", pick, Page("Done", 0, false, "Paint.Done"));

		// The count of 2 covers the Previous and Next buttons.
		HelpManager.Page change = Page("Select", 2, false, "ChangeRobot.Select");
		change.focusTouches[0] = select.previousBtn.GetComponent<TouchObj>();
		change.focusTouches[1] = select.nextBtn.GetComponent<TouchObj>();
		HelpState("ChangeRobot", change, p = Page("Play", 1, false, "ChangeRobot.Play"));
		p.focusTouches[0] = select.playBtn.GetComponent<TouchObj>();
		HelpState("SelectRobot", Page("Select", 0, false, "SelectRobot.Select"));
	}
}
