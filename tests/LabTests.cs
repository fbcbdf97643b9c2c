/*
 * Drives the lab scene through a scripted host that takes taps, drags, holds, key presses and
 * frame advances as command strings. The tests then read scene objects, singletons, the robots
 * folder and saved values to check the outcome. OpenLab brings every test to the same point: it
 * writes the chosen robot and any starting save after Game.Start and before the first frame, then
 * dismisses the title panel and the tutorial question. The small helpers turn paths and screen
 * points into host commands and read the body's parts back. The 40-frame waits after a state
 * change let boolAnimating clear, since the state button does not respond while it is set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LabTests
{
	/// <summary>
	/// OpenLab writes these names to /robot select. Hammer's name also appears as the tutorial
	/// template's file when a new hammer robot is made.
	/// </summary>
	const string Basic = "basic_5DC6299FE5866F716E79328147FA6E73.bytes", Hammer = "hammer2_27F471EBC77027D0CD3EB664A1FEC853.bytes";

	// Lab start as a new user: title panel, no tutorial, the saved robot, and the state button's round.
	// robot: the robot chosen last time (null: none, the folder's first); save: what the player already has.
	static void OpenLab(string robot = Basic, Action save = null)
	{
		// GameSave.Instance is used only after Start. The writes below land before any frame runs,
		// so the lab reads them on its first frames.
		Game.Start("ManEditor");
		if (robot != null) GameSave.Instance.WriteFile("/robot select", robot);
		save?.Invoke();
		Host.Frames(5);
		// The board must be up before it is tapped. Checking it here makes a failure show at the
		// real cause rather than later at the tutorial question.
		Assert.True(Host.Find("/UICamera/MainPanel/backBoard").activeInHierarchy);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		// The question's text is matched exactly. Cancel refuses the tutorial, and the 40 frames
		// after it let the opening finish, so callers begin in Test with no animation running.
		Assert.Equal("Do you need lab tutorial?\nYou can enter tutorial any time.", QuestionDlg.Instance.content.text);
		Host.Exec("tap /UICamera/QuestionDlg/Cancel");
		Host.Frames(40);
	}

	/// <summary>
	/// Walks the state button's whole round: Test → Structure → Anim → Paint → Test. Each change
	/// sets boolAnimating at once and clears it within 40 frames. Leaving Paint asks to save before
	/// Test comes back.
	/// </summary>
	[Fact]
	public void TitleTapShowsTheRobotAndTheStateButtonCycles()
	{
		OpenLab();
		Assert.False(Host.Find("/UICamera/MainPanel").activeInHierarchy);
		Assert.NotNull(GameObject.Find("/Body/Leg"));
		Assert.Equal(MainUI.State.Test, MainUI.Instance.state);
		// In Test the robot spins whole with the anchor its leg is jointed to.
		Transform anchor = GameObject.Find("/Anchor").transform, shoulder = GameObject.Find("/Body/Shoulder").transform;
		Quaternion anchorFrom = anchor.rotation, shoulderFrom = shoulder.rotation;
		Host.Frames(10);
		// Over 10 frames the anchor must turn more than 5 degrees, and the shoulder's turn must
		// equal it within 1 degree. That shows the body is carried by the anchor.
		Assert.True(Quaternion.Angle(anchorFrom, anchor.rotation) > 5);
		Assert.Equal(Quaternion.Angle(anchorFrom, anchor.rotation), Quaternion.Angle(shoulderFrom, shoulder.rotation), 1);

		// Edit switches to Structure at once while the walls still move. The parts belt has its
		// caps once the animation is over.
		Host.Exec("tap /UI/RobotSelect/Edit");
		Assert.Equal(MainUI.State.Structure, MainUI.Instance.state);
		Assert.True(MainUI.Instance.boolAnimating);
		Host.Frames(40);
		Assert.False(MainUI.Instance.boolAnimating);
		Assert.NotEmpty(PartsSelect.Instance.buttonCaps);

		Host.Exec("tap /UI/State");
		Assert.Equal(MainUI.State.Anim, MainUI.Instance.state);
		Host.Frames(40);
		Assert.False(MainUI.Instance.boolAnimating);
		// Anim is recognised by the wall sphere's renderer being on.
		Assert.True(Host.Find("/Scene/Walls/Sphere").renderer.enabled);

		Host.Exec("tap /UI/State");
		Assert.Equal(MainUI.State.Paint, MainUI.Instance.state);
		Host.Frames(40);
		Assert.False(MainUI.Instance.boolAnimating);
		Assert.True(ColorPick.Instance.enabled);

		// Leaving Paint first puts up the save question. OK sets Test at once, so the state is
		// read before the frames that finish the walls' clip.
		Host.Exec("tap /UI/State");
		Assert.Equal("Save Changes?", QuestionDlg.Instance.content.text);
		Host.Exec("tap /UICamera/QuestionDlg/OK");
		Assert.Equal(MainUI.State.Test, MainUI.Instance.state);
		Host.Frames(40);
		Assert.False(MainUI.Instance.boolAnimating);
		Assert.Empty(EngineHost.exceptions);
	}

	/// <summary>
	/// Found again on every use, so it becomes null on the empty slot, where no body exists.
	/// </summary>
	static GameObject Body { get { return GameObject.Find("/Body"); } }
	/// <summary>
	/// Names of the AttachObj components on the body or any of its children. Tests compare the
	/// array's length before and after an edit.
	/// </summary>
	static string[] Parts() { return Body.GetComponentsInChildren<AttachObj>().Select(a => a.name).ToArray(); }
	/// <summary>
	/// v starts as "" and is passed by ref, so the result is whatever ReadFile leaves in it.
	/// </summary>
	static string Saved(string path) { string v = ""; GameSave.Instance.ReadFile(path, ref v); return v; }
	/// <summary>
	/// Sorting by name makes the result comparable with a fixed array whatever order the file
	/// system lists the files in.
	/// </summary>
	static string[] RobotFiles() { return Directory.GetFiles(GameSave.robotsDir).Select(Path.GetFileName).OrderBy(f => f).ToArray(); }
	static void Tap(string path, int frames = 3) { Host.Exec("tap " + path); Host.Frames(frames); }
	/// <summary>
	/// The invariant culture keeps a dot as the decimal mark in host commands whatever the
	/// machine's locale, so 12.5 stays "12.5".
	/// </summary>
	static string N(float f) { return f.ToString(CultureInfo.InvariantCulture); }
	// Pointer input at a screen point: press there, move by (dx, dy) over the steps, let go.
	static void DragAt(float x, float y, float dx = 0, float dy = 0, int steps = 5)
	{
		Host.Exec("move " + N(x) + " " + N(y));
		Host.Exec("press");
		// Step i moves to x + dx·i/steps. With dx = 100 and 5 steps the pointer visits x+20, x+40
		// … x+100 and ends exactly at x + dx. With dx and dy both 0 the loop never runs, and the
		// call is a plain tap at (x, y).
		for (int i = 1; i <= steps && (dx != 0 || dy != 0); i++) Host.Exec("move " + N(x + dx * i / steps) + " " + N(y + dy * i / steps));
		Host.Exec("release");
	}
	// The state button, then the walls' clip to its end.
	static void NextState() { Tap("/UI/State", 40); }
	/// <summary>
	/// Enters Structure and waits out the walls' clip, so parts can be tapped at once.
	/// </summary>
	static void Edit() { Tap("/UI/RobotSelect/Edit", 40); }
	// Next up to the empty slot past the last robot (the folder's order is the file system's).
	static void ToNewSlot() { while (!Host.Find("/UI/RobotSelect/New").activeInHierarchy) Tap("/UI/RobotSelect/Next", 20); }

	// Drags a belt item up and lets go where the pointer, lifted 100 px while dragging, points at target.
	static void DropItem(string item, Vector3 target)
	{
		Vector3 from = Host.ScreenPoint(Host.Find("/Camera Container/Belt/Pivot/" + item));
		// Example: an item at (300, 100) and a target at (400, 500) give a drag of (100, 300); the
		// 100 px lift brings the pointer up to 500.
		Host.Exec("drag /Camera Container/Belt/Pivot/" + item + " " + N(target.x - from.x) + " " + N(target.y - 100 - from.y));
		Host.Frames(3);
	}

	static string ItemCount(string item)
	{
		Transform t = Host.Find("/Camera Container/Belt/Pivot/" + item).transform;
		// The count label is the belt TextMesh nearest the item in world space. Each label must
		// therefore sit nearer its own item than any other item does.
		return PartsSelect.Instance.pivot.GetComponentsInChildren<TextMesh>().OrderBy(m => (m.transform.position - t.position).sqrMagnitude).First().text;
	}

	/// <summary>
	/// With no saved choice the folder's first robot shows. Next loads a robot and saves it as the
	/// choice. The empty slot hides Edit and the attribute panel. Delete asks first while two
	/// robots remain, and the choice then moves to the remaining one.
	/// </summary>
	[Fact]
	public void RobotSelectStepsSavesTheChoiceAndDeletesButNotTheLast()
	{
		OpenLab(null);
		string[] files = RobotFiles();
		// The folder must hold exactly two robots, since Single throws for any other count of
		// files differing from first.
		string first = Path.GetFileName(Body.GetComponent<BodyState>().filename), second = files.Single(f => f != first);
		Tap("/UI/RobotSelect/Next");
		Assert.Equal(second, Path.GetFileName(Body.GetComponent<BodyState>().filename));
		Assert.Equal(second, Saved("/robot select"));

		// From the last robot, Next reaches the empty slot, so there is no body.
		Tap("/UI/RobotSelect/Next", 20);
		Assert.Null(Body);
		Assert.True(Host.Find("/UI/RobotSelect/New").activeInHierarchy);
		Assert.False(Host.Find("/UI/RobotSelect/Edit").activeInHierarchy);
		Assert.False(RobotAttribute.Instance.gameObject.activeInHierarchy);

		// Previous returns to the second robot, which is the one Delete then removes.
		Tap("/UI/RobotSelect/Previous");
		Tap("/UI/RobotSelect/Delete");
		Assert.Equal("Do you want to delete the robot?", QuestionDlg.Instance.content.text);
		Tap("/UICamera/QuestionDlg/OK");
		Assert.Equal(new[] { first }, RobotFiles());
		Assert.Equal(first, Saved("/robot select"));

		// One robot left: Delete asks nothing and keeps it.
		Tap("/UI/RobotSelect/Next");
		// After the delete, one Next lands on the only robot left.
		Assert.Equal(first, Path.GetFileName(Body.GetComponent<BodyState>().filename));
		Tap("/UI/RobotSelect/Delete");
		// With one robot left no question dialog is enabled, and the file stays.
		Assert.False(QuestionDlg.Instance.enabled);
		Assert.Equal(new[] { first }, RobotFiles());
		Assert.Empty(EngineHost.exceptions);
	}

	/// <summary>
	/// New opens a dialog whose mask blocks the lab's buttons. Cancel closes it and hides its
	/// template buttons. Choosing Hammer loads the tutorial template with a random main colour and
	/// goes straight to Structure.
	/// </summary>
	[Fact]
	public void NewRobotLoadsATemplateWithRandomColoursAndEdits()
	{
		OpenLab();
		// The New button is active only on the empty slot, so this steps there first.
		ToNewSlot();
		Tap("/UI/RobotSelect/New");
		Assert.True(NewRobotDlg.Instance.enabled);
		// The dialog's mask keeps the lab's buttons from taking the tap.
		Tap("/UI/RobotSelect/Next");
		Assert.Null(Body);
		Tap("/UICamera/NewRobotDlg/Cancel");
		Assert.False(NewRobotDlg.Instance.enabled);
		Assert.False(Host.Find("/UICamera/NewRobotDlg/Hammer").activeInHierarchy);

		Tap("/UI/RobotSelect/New");
		Tap("/UICamera/NewRobotDlg/Hammer");
		BodyState robot = Body.GetComponent<BodyState>();
		// The body's filename is the template's path under tutorial/, with no .bytes ending.
		Assert.Equal("tutorial/hammer2_27F471EBC77027D0CD3EB664A1FEC853", robot.filename);
		Assert.Contains("hammer", Parts());
		// Pure red is the one colour ruled out here; any other main colour passes as random.
		Assert.NotEqual(new Color32(255, 0, 0, 255), robot.mainColor);
		Assert.Equal(MainUI.State.Structure, MainUI.Instance.state);
		Assert.Empty(EngineHost.exceptions);
	}

	/// <summary>
	/// Cancel on the save question reloads the robot as it was. OK writes the edited robot under a
	/// new name, removes the old file and makes the new file the saved choice.
	/// </summary>
	[Fact]
	public void TestStateCancelReloadsTheRobotAndOkSavesItUnderItsMD5()
	{
		OpenLab();
		string file = Body.GetComponent<BodyState>().filename;
		// Only one frame passes, so the State tap below arrives while the walls still move.
		Tap("/UI/RobotSelect/Edit", 1);
		// Pressed again while the walls move: the button is locked.
		Tap("/UI/State", 1);
		Assert.Equal(MainUI.State.Structure, MainUI.Instance.state);
		Host.Frames(40);
		// A tap focuses the top box, and Recycle removes it.
		Tap("/Body/Shoulder/box/meshcollider");
		Tap("/UI/Recycle");
		// The count is taken after the removal, so the reload after Cancel shows parts + 1.
		int parts = Parts().Length;
		// Two NextState calls reach Paint, and the next State tap asks whether to save.
		NextState(); NextState();
		Tap("/UI/State");
		Tap("/UICamera/QuestionDlg/Cancel", 10);
		Assert.Equal(parts + 1, Parts().Length);
		Assert.Equal(MainUI.State.Test, MainUI.Instance.state);
		Host.Frames(40);

		Edit();
		Tap("/Body/Shoulder/box/meshcollider");
		Tap("/UI/Recycle");
		NextState(); NextState();
		Tap("/UI/State");
		Tap("/UICamera/QuestionDlg/OK", 10);
		string saved = Body.GetComponent<BodyState>().filename, name = Path.GetFileName(saved);
		// file is the path from before the save, and it must be gone.
		Assert.False(File.Exists(file));
		Assert.Equal(name, Saved("/robot select"));
		// The new name keeps the text before the first underscore and puts GetMD5 of the saved
		// file after it. So basic_<old hash>.bytes becomes basic_<hash of the new content>.bytes.
		Assert.Equal(Path.GetFileName(file).Split('_')[0] + "_" + MD5Helper.Instance.GetMD5(saved) + ".bytes", name);
		// After OK the removal stays, so the count equals the one taken after Recycle.
		Assert.Equal(parts, Parts().Length);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void BeltItemsDropOntoTheBodyAndRunOutIntoAPurchase()
	{
		OpenLab();
		Edit();
		// The Common tab lists these four items in this order.
		Assert.Equal(new[] { "box", "stick", "blade", "hammer" }, PartsSelect.Instance.buttonCaps.Select(i => i.name));
		float pivot = PartsSelect.Instance.pivot.localPosition.x;
		// Dragging the belt's base 200 px left moves its pivot left.
		Host.Exec("drag /Camera Container/Belt/Dai -200 0");
		Host.Frames(10);
		Assert.True(PartsSelect.Instance.pivot.localPosition.x < pivot);
		Tap("/UI/PartsSelect/Weapon");
		Assert.Equal("gun", PartsSelect.Instance.buttonCaps[0].name);
		Tap("/UI/PartsSelect/Common");
		// One box is free to place here. Placing it turns the label to 0/3 while
		// partsNumDict["box"] reads 3.
		Assert.Equal("1/3", ItemCount("box"));

		// Let go in the air: nothing is made and the item goes back on the belt.
		int parts = Parts().Length;
		// Let go 300 px above the item, over no part. The belt must stay enabled.
		Host.Exec("drag /Camera Container/Belt/Pivot/box 0 300");
		Host.Frames(3);
		Assert.Equal(parts, Parts().Length);
		Assert.True(Belt.Instance.enabled);

		Transform top = Body.transform.Find("Shoulder/box");
		// The target is the top box's attach point with local z above 0.2; First throws if there
		// is none. The new box becomes a child of the top box.
		DropItem("box", Host.ScreenPoint(top.GetComponentsInChildren<AttachPoint>().First(a => a.transform.localPosition.z > 0.2f).gameObject));
		Assert.Equal(parts + 1, Parts().Length);
		Assert.NotNull(top.Find("box"));
		Assert.Equal(3, PartsSelect.Instance.partsNumDict["box"]);
		Assert.Equal("0/3", ItemCount("box"));

		// None left: the offer to buy one, refused with no coins, opens the coin dialog.
		DropItem("box", Host.ScreenPoint(top.gameObject));
		// With no box left, the drop asks to buy one instead of placing it. The message is matched
		// word for word.
		Assert.Equal("Buy one Box\nwith 80 Coins?\nYou already have 3 of it\nprice will be high to buy the same parts!", QuestionDlg.Instance.content.text);
		Tap("/UICamera/QuestionDlg/OK");
		// OK without enough coins opens the coin dialog and places nothing, so the label and part
		// count stay as they were.
		Assert.True(Host.Find("/UICamera/CoinDlg").activeInHierarchy);
		Assert.Equal("0/3", ItemCount("box"));
		Assert.Equal(parts + 1, Parts().Length);
		Assert.Empty(EngineHost.exceptions);
	}

	/// <summary>
	/// Covers focus and recycling, turning with the rotate ball, Ctrl-drag scaling, and carrying a
	/// part by a held drag.
	/// </summary>
	[Fact]
	public void PartsMoveTurnScaleAndGoToTheRecycleBin()
	{
		OpenLab();
		Edit();
		// The right stick with its blade: its side shows beside the blade's end.
		AttachObj stick = Body.GetComponentsInChildren<AttachObj>().First(a => a.name == "stick" && a.sons.Any(s => s.name == "blade"));
		Vector3 p = Host.ScreenPoint(stick.transform.Find("meshcollider").gameObject);
		// The point 16 px right of the stick collider's screen point is tapped with no movement,
		// which focuses the stick.
		DragAt(p.x + 16, p.y);
		Assert.Equal(stick, AttachObj.focusObj);
		// Recycling the stick takes its blade too. The counts then read 1 stick and 0 blades.
		Tap("/UI/Recycle");
		Assert.DoesNotContain("blade", Parts());
		Assert.Equal(1, PartsSelect.Instance.partsNumDict["stick"]);
		Assert.Equal(0, PartsSelect.Instance.partsNumDict["blade"]);
		// A tap over nothing drops the focus, and 20 frames let the view settle.
		DragAt(250, 250);
		Host.Frames(20);

		AttachObj top = Body.transform.Find("Shoulder/box").GetComponent<AttachObj>();
		Tap("/Body/Shoulder/box/meshcollider", 20);
		Quaternion rot = top.transform.localRotation;
		// Dragging the rotate ball's x axis changes the focused box's local rotation.
		Host.Exec("drag /RotateBall/xAxis 200 0");
		Assert.NotEqual(rot, top.transform.localRotation);
		// With Ctrl held, a drag on the part scales it. A drag of 100 px right lands the scale
		// between 1.05 and 1.2.
		Host.Exec("keydown LeftControl");
		Host.Exec("drag /Body/Shoulder/box/meshcollider 100 0");
		Host.Exec("keyup LeftControl");
		Assert.InRange(top.scale, 1.05f, 1.2f);

		// A held drag let go over nothing puts the part back; over the leg it moves there.
		Vector3 pos = top.transform.position;
		// A hold plus 10 frames picks the part up before the pointer moves.
		Host.Exec("hold /Body/Shoulder/box/meshcollider");
		Host.Frames(10);
		p = Host.ScreenPoint(Host.Find("/Body/Shoulder/box/meshcollider"));
		Host.Exec("move " + N(p.x) + " " + N(p.y + 300));
		Host.Exec("release");
		// Released 300 px above the box, over nothing, the part is back at its exact position
		// under Shoulder.
		Assert.Equal(pos, top.transform.position);
		Assert.Equal("Shoulder", top.transform.parent.name);
		Host.Exec("hold /Body/Shoulder/box/meshcollider");
		Host.Frames(10);
		Host.Exec("move " + N(p.x) + " " + N(p.y + 300));
		// The 20 frames after the move let the carry follow the pointer before it goes 100 px
		// below the leg's collider, where the release attaches the part.
		Host.Frames(20);
		p = Host.ScreenPoint(Host.Find("/Body/Leg/meshcollider"));
		Host.Exec("move " + N(p.x) + " " + N(p.y - 100));
		Host.Exec("release");
		// Both the AttachObj's parent and the transform's parent must now be the leg.
		Assert.Equal("Leg", top.parent.name);
		Assert.Equal("Leg", top.transform.parent.name);
		Assert.Empty(EngineHost.exceptions);
	}

	/// <summary>
	/// The scale box shows only for a focused part. Dragging it clamps the scale to between 1 and
	/// 2, and moving the focus elsewhere hides it.
	/// </summary>
	[Fact]
	public void ScaleBoxScalesTheFocusedPartBetweenOneAndTwo()
	{
		OpenLab();
		Edit();
		AttachObj top = Body.transform.Find("Shoulder/box").GetComponent<AttachObj>();
		Tap("/Body/Shoulder/box/meshcollider", 20);
		GameObject box = Host.Find("/RotateBall/ScaleBox");
		Assert.True(box.activeInHierarchy);
		// Grabbed off its centre and pulled outward, the box grows the part; pushed in it stops at 1.
		Vector3 p = Host.ScreenPoint(box);
		// The grab point and the pull both go left and up, so the drag moves away from the box's
		// centre. The second drag reverses the direction and goes three times as far, pushing the
		// scale down to its floor.
		DragAt(p.x - 8, p.y + 8, -200, 200);
		Assert.InRange(top.scale, 1.1f, 1.99f);
		DragAt(p.x - 8, p.y + 8, 600, -600);
		// The lower limit is met exactly, not approximately.
		Assert.Equal(1, top.scale);

		// Tapping the shoulder moves the focus to it and hides the scale box.
		Tap("/Body/Shoulder/meshcollider");
		Assert.Equal("Shoulder", AttachObj.focusObj.name);
		Assert.False(box.activeInHierarchy);

		// Far out it stops at 2 (the grown part then hides the box and the shoulder).
		Tap("/Body/Shoulder/box/meshcollider", 20);
		// A pull five times the first one runs far past the upper limit, so the scale is exactly
		// 2.
		DragAt(p.x - 8, p.y + 8, -1000, 1000);
		Assert.Equal(2, top.scale);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void PartInformationAndUpgradesForCoins()
	{
		// 30 coins and a weight limit of 20 are saved before the lab's first frame.
		OpenLab(save: () => { CrossScene.Instance.coins = 30; GameSave.Instance.WriteFile("/maxweight", 20f); });
		Edit();
		Tap("/Body/Shoulder/box/meshcollider", 20);
		Assert.StartsWith("Box", Host.Find("/InforUI").guiText.text);
		Transform row = Host.Find("/UI/PartsAttribute/Row(Clone)").transform;
		Assert.Equal("0", row.Find("Text").GetComponent<TextMesh>().text);
		// With the box focused, the robot's HP text reads 10/110.
		Assert.Equal("10/110", RobotAttribute.Instance.addHPText.text);

		Tap("/UI/PartsAttribute/Row(Clone)");
		// The first upgrade costs 20. OK takes 30 coins down to 10 and raises every box on the
		// body, and the saved /parts/box/level, to 1.
		Assert.Equal("Upgrade Box\nwith 20 Coins?", QuestionDlg.Instance.content.text);
		Tap("/UICamera/QuestionDlg/OK", 5);
		Assert.All(Body.GetComponentsInChildren<GameObj>().Where(o => o.name == "box"), o => Assert.Equal(1, o.Level));
		int level = 0;
		GameSave.Instance.ReadFile("/parts/box/level", ref level);
		Assert.Equal(1, level);
		Assert.Equal("10", Host.Find("/UICamera/Coins/text").GetComponent<TextMesh>().text);
		Assert.Equal("1", Host.Find("/UI/PartsAttribute/Row(Clone)").transform.Find("Text").GetComponent<TextMesh>().text);

		// The next level costs 23: too much for 10 coins, so the coin dialog opens instead.
		Tap("/UI/PartsAttribute/Row(Clone)");
		Assert.Equal("Upgrade Box\nwith 23 Coins?", QuestionDlg.Instance.content.text);
		Tap("/UICamera/QuestionDlg/OK");
		Assert.True(Host.Find("/UICamera/CoinDlg").activeInHierarchy);
		Assert.Equal(1, Body.transform.Find("Shoulder/box").GetComponent<GameObj>().Level);
		Tap("/UICamera/CoinDlg/Cancel");

		// A part past the weight limit (19 + 5 > 20) offers the limit's upgrade: 1.15^(20-190)*10 coins, +10.
		Host.Exec("move 250 250");
		Host.Exec("press");
		Host.Exec("release");
		DropItem("stick", Host.ScreenPoint(Host.Find("/Body/Shoulder/box/meshcollider")));
		// The limit's upgrade is offered with its price shown as 0, matched word for word.
		Assert.Equal("Upgrade 10 weight limit with 0 Coins?", QuestionDlg.Instance.content.text);
		Tap("/UICamera/QuestionDlg/OK");
		// OK adds 10 to the limit, giving 30 both in MainUI.MaxPoints and in the saved /maxweight.
		Assert.Equal(30, MainUI.Instance.MaxPoints);
		float max = 0;
		GameSave.Instance.ReadFile("/maxweight", ref max);
		Assert.Equal(30, max);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void TestStateShowsTheRobotsTotals()
	{
		OpenLab(Hammer);
		RobotMember member = Body.GetComponent<RobotMember>();
		RobotAttribute r = RobotAttribute.Instance;
		// The tuple compares the four totals in one assert.
		Assert.Equal((100f, 150f, 150f, 24f), (member.maxHealth, member.maxPower, member.maxFuel, member.weight));
		Assert.Equal((2, 0), (member.melees.Count, member.weapons.Count));
		Func<string[]> texts = () => new[] { r.addHPText.text, r.addPowerText.text, r.addFuelText.text, r.weightText.text, r.attackText.text };
		// The weight text is the robot's weight over 200.
		Assert.Equal(new[] { "100", "150", "150", "24/200", "2" }, texts());
		// The empty slot has no robot to total: the pentagon hides and keeps the last robot's texts.
		string[] shown = null;
		// Body converts to false once it is null. Each pass records the texts and then steps, so
		// when the loop stops on the empty slot, shown holds the texts of the last robot that had
		// a body.
		while (Body) { shown = texts(); Tap("/UI/RobotSelect/Next", 20); }
		Assert.Equal(shown, texts());
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void PaintSetsTheBodyColoursOnEveryPartAndTheyAreSaved()
	{
		OpenLab();
		Edit(); NextState(); NextState();
		Assert.Equal(MainUI.State.Paint, MainUI.Instance.state);
		Vector3 p = Host.ScreenPoint(Host.Find("/UI/ColorPick/Palette"));
		// A tap at the palette's centre must set the main colour to (0, 255, 255, 255). After
		// Second and after Glow, taps 140 px to either side set the other two colours.
		DragAt(p.x, p.y);
		Tap("/UI/ColorPick/Second");
		DragAt(p.x - 140, p.y - 20);
		Tap("/UI/ColorPick/Glow");
		DragAt(p.x + 140, p.y + 20);
		BodyState state = Body.GetComponent<BodyState>();
		Color32 glow = state.emmitColor;
		// Dragged off the palette: only the press picks.
		DragAt(p.x + 140, p.y + 20, 0, 300, 1);
		Assert.Equal(glow, state.emmitColor);
		Color32 main = new Color32(0, 255, 255, 255);
		Assert.Equal(main, state.mainColor);
		Assert.NotEqual(state.subColor, state.emmitColor);
		// Every part's material carries the main colour in _Color and the glow in _Emmit.
		foreach (AttachObj a in Body.GetComponentsInChildren<AttachObj>())
		{
			Assert.Equal((Color)main, a.renderer.material.GetColor("_Color"));
			Assert.Equal((Color)state.emmitColor, a.renderer.material.GetColor("_Emmit"));
		}
		Color32 sub = state.subColor;

		// OK saves the colours. Next then Previous load the robot again, so the colours read below
		// come back from its file.
		Tap("/UI/State");
		Tap("/UICamera/QuestionDlg/OK", 40);
		Tap("/UI/RobotSelect/Next");
		Tap("/UI/RobotSelect/Previous");
		state = Body.GetComponent<BodyState>();
		Assert.Equal((main, sub, glow), (state.mainColor, state.subColor, state.emmitColor));
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void CameraTurnsZoomsAndDropsTheFocus()
	{
		OpenLab();
		Edit();
		EditorCamera cam = EditorCamera.Instance;
		Quaternion anchor = Host.Find("/Anchor").transform.rotation;
		Vector2 rot = cam.rotation;
		// A 100 px drag over nothing turns the anchor and changes the camera's rotation.x.
		DragAt(250, 250, 100, 0);
		Assert.NotEqual(anchor, Host.Find("/Anchor").transform.rotation);
		Assert.NotEqual(rot.x, cam.rotation.x);

		Tap("/Body/Shoulder/box/meshcollider");
		Assert.Equal("box", AttachObj.focusObj.name);
		// A tap over nothing clears the focus and leaves the distance at its starting 8.
		DragAt(250, 250);
		Assert.Null(AttachObj.focusObj);
		Assert.Equal(8, cam.distance);

		// A pinch (Ctrl + drag) zooms in, and no further than the nearest distance.
		Host.Exec("keydown LeftControl");
		// Ctrl plus 300 px right zooms in to a distance strictly between 2 and 8. Eight more
		// single-step drags of 800 px reach the nearest distance, 2, and stop there.
		DragAt(250, 250, 300, 0);
		Assert.InRange(cam.distance, 2.01f, 7.99f);
		for (int i = 0; i < 8; i++) DragAt(100, 250, 800, 0, 1);
		Host.Exec("keyup LeftControl");
		Assert.Equal(2, cam.distance);

		// The arrows show in Anim and turn the view while held.
		NextState();
		// rot is taken after entering Anim, where the arrow buttons show.
		rot = cam.rotation;
		Host.Exec("hold /UI/Left");
		Host.Frames(10);
		Host.Exec("release");
		// The view turns while Left is held. It stays put for the 10 frames after release, so
		// turning stops when the button is let go.
		Vector2 turned = cam.rotation;
		Assert.NotEqual(rot.x, turned.x);
		Host.Frames(10);
		Assert.Equal(turned, cam.rotation);
		Assert.Empty(EngineHost.exceptions);
	}

	[Fact]
	public void CoinTextAndTheUnpaidCoinDialog()
	{
		// The coins are set before the first frame, so the text shows 50 at once.
		OpenLab(save: () => CrossScene.Instance.coins = 50);
		Assert.Equal("50", Host.Find("/UICamera/Coins/text").GetComponent<TextMesh>().text);
		Tap("/UICamera/Coins");
		Assert.True(Host.Find("/UICamera/CoinDlg/DoubleCoin").activeInHierarchy);
		// Tapping DoubleCoin neither turns double coins on nor changes the coins, and the dialog
		// stays open.
		Tap("/UICamera/CoinDlg/DoubleCoin");
		Assert.False(CrossScene.Instance.DoubleCoins);
		Assert.Equal(50, CrossScene.Instance.coins);
		Assert.True(Host.Find("/UICamera/CoinDlg/DoubleCoin").activeInHierarchy);
		Tap("/UICamera/CoinDlg/Cancel");
		Assert.False(Host.Find("/UICamera/CoinDlg").activeInHierarchy);
		// After Cancel the input filter is back to None, so input reaches the lab again.
		Assert.Equal(InputManager.FilterLevel.None, InputManager.filterLevel);
		Assert.Empty(EngineHost.exceptions);
	}
}
