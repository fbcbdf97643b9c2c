using System.Linq;
using UnityEngine;
using Xunit;

public class LabAnimTests
{
	const string bar = "/Camera Container/TimeAnimUI/Bar";

	// The lab as a user reaches the Anim state: title tap, no tutorial, Edit, then the state button.
	static AnimSet OpenAnim()
	{
		Game.Start("ManEditor");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Exec("tap /UICamera/QuestionDlg/Cancel");
		Host.Frames(30);
		Host.Exec("tap /UI/RobotSelect/Edit");
		Host.Frames(35);
		Host.Exec("tap /UI/State");
		Host.Frames(35);
		Assert.Equal(MainUI.State.Anim, MainUI.Instance.state);
		return GameObject.Find("/Body").GetComponent<AnimSet>();
	}

	static TimeAnim Shown() { return TimeAnimUI.Instance.focusAnim; }
	static float[] Times() { return Shown().frames.Select(f => f.time).ToArray(); }

	// The screen point of a frame's button on the time bar.
	static Vector3 FramePoint(AnimFrame frame)
	{
		return Host.ScreenPoint(Object.FindObjectsOfType(typeof(DragButton)).Cast<DragButton>().First(b => b.obj == frame).gameObject);
	}

	// A point of the object's collider that no nearer collider hides, as a user would aim at it.
	static Vector3 Visible(string path)
	{
		Collider c = Host.Find(path).collider;
		Camera cam = CommonPrefabs.Instance.cameraMain;
		for (float u = 0; u < 1; u += 0.1f)
			for (int side = -1; side <= 1; side += 2)
			{
				Vector3 p = cam.WorldToScreenPoint(c.bounds.center + Vector3.Scale(c.bounds.extents, new Vector3(0, u, side * u)));
				RaycastHit hit;
				if (Physics.Raycast(cam.ScreenPointToRay(p), out hit, float.MaxValue, 1 << c.gameObject.layer) && hit.collider == c) return p;
			}
		throw new System.ArgumentException(path + " is hidden");
	}

	static void Click(Vector3 p)
	{
		foreach (string line in new[] { $"move {p.x} {p.y}", "press", "release" }) Host.Exec(line);
	}

	// Press on the point, move by (dx, dy) and let go, as input lines.
	static void DragFrom(Vector3 p, float dx, float dy)
	{
		Host.Exec($"move {p.x} {p.y}");
		Host.Exec("press");
		for (int i = 1; i <= 4; i++) Host.Exec($"move {p.x + dx * i / 4} {p.y + dy * i / 4}");
		Host.Exec("release");
	}

	// Dragging a ball axis of an unjointed part makes it a joint of every anim and records the
	// turn into the focused frame; remove and joint buttons undo and redo it. The shoulder keeps its joint.
	[Fact]
	public void BallAxisMakesAJointThatTheButtonsRemoveAndAdd()
	{
		AnimSet set = OpenAnim();
		// The shoulder, clear of the sticks in front of it: it turns with the leg and keeps its joint.
		Click(Visible("/Body/Shoulder/meshcollider"));
		Assert.Equal("Shoulder", AttachObj.focusObj.name);
		Assert.Equal(GameObject.Find("/Body/Leg").transform.position, RotateBall.Instance.transform.position);
		Assert.False(Host.Find("/UI/RemoveJoint").activeInHierarchy);

		Host.Exec("tap /Body/Shoulder/box/meshcollider");
		Assert.Equal("box", AttachObj.focusObj.name);
		Host.Frames(10);
		AnimFrame frame = (AnimFrame)TimeAnimUI.Instance.focusFrame.obj;
		Transform shoulder = GameObject.Find("/Body/Shoulder").transform, box = GameObject.Find("/Body/Shoulder/box").transform;
		Quaternion onShoulder = Quaternion.Inverse(shoulder.rotation) * box.rotation;
		Host.Exec("drag /RotateBall/yAxis 0 300");
		// The knob's drag turns the part itself, not only its joint's numbers.
		Assert.True(Quaternion.Angle(onShoulder, Quaternion.Inverse(shoulder.rotation) * box.rotation) > 1);
		Rotator joint = GameObject.Find("/Body/box").GetComponent<Rotator>();
		Assert.NotNull(joint);
		Assert.All(set.timeAnims, a => Assert.Equal(4, a.allJoints.Count));
		Assert.True(Quaternion.Angle(Quaternion.identity, joint.rotation) > 1);
		Assert.Equal(joint.rotation.eulerAngles, frame.allJoints[3].angle);
		Assert.True(Host.Find("/UI/RemoveJoint").activeInHierarchy);

		Host.Exec("tap /UI/RemoveJoint");
		Assert.Null(GameObject.Find("/Body/Shoulder/box").GetComponent<Rotator>());
		Assert.All(set.timeAnims, a => Assert.Equal(3, a.frames[0].allJoints.Count));
		Host.Exec("tap /UI/Joint");
		Assert.NotNull(GameObject.Find("/Body/box").GetComponent<Rotator>());
		Assert.All(set.timeAnims, a => Assert.Equal(4, a.allJoints.Count));
		Assert.Empty(EngineHost.exceptions);
	}

	// A click on the bar adds a frame (not one too close to another), a drag keeps it after its
	// neighbour, the first frame stays at 0, a drag off the bar deletes, a click on a frame poses the robot.
	[Fact]
	public void TimeBarAddsMovesDeletesAndShowsFrames()
	{
		OpenAnim();
		Assert.Equal(new[] { 0, 0.3f, 0.6f }, Times());
		Host.Exec("tap " + bar);
		Host.Exec("tap " + bar);
		Assert.Equal(new[] { 0, 0.3f, 0.6f, 1 }, Times(), new FloatEq());
		AnimFrame added = Shown().frames[3];
		Assert.Same(added, TimeAnimUI.Instance.focusFrame.obj);

		DragFrom(FramePoint(added), -250, 0);
		Assert.Equal(0.7f, added.time, 3);
		DragFrom(FramePoint(Shown().frames[0]), 200, 0);
		Assert.Equal(0, Shown().frames[0].time);
		DragFrom(FramePoint(Shown().frames[1]), 0, -150);
		Assert.Equal(new[] { 0, 0.6f, 0.7f }, Times(), new FloatEq());

		// Turned in the second frame, the new joint shows straight in the first and turned in the second.
		AnimFrame first = Shown().frames[0], second = Shown().frames[1];
		Click(FramePoint(second));
		Host.Exec("tap /Body/Shoulder/box/meshcollider");
		Host.Frames(10);
		Host.Exec("drag /RotateBall/yAxis 0 300");
		Rotator joint = GameObject.Find("/Body/box").GetComponent<Rotator>();
		Quaternion turned = joint.rotation;
		Click(FramePoint(first));
		Assert.Same(first, TimeAnimUI.Instance.focusFrame.obj);
		Assert.Equal(Quaternion.identity, joint.rotation);
		Click(FramePoint(second));
		Assert.Equal(turned, joint.rotation);
		Assert.NotEqual(Quaternion.identity, turned);
		Assert.Empty(EngineHost.exceptions);
	}

	// The slot buttons pick the anim, the play button plays it over its frames (not with fewer
	// than two), and the anims go with the saved robot and come back through AnimSet.Load.
	[Fact]
	public void SlotsPlayAndSaveWithTheRobot()
	{
		AnimSet set = OpenAnim();
		Host.Exec("tap /UI/AnimSet/Attack1");
		Host.Exec("tap " + bar);
		Click((FramePoint(Shown().frames[2]) + FramePoint(Shown().frames[3])) / 2);
		Assert.Equal(new[] { 0, 0.3f, 0.6f, 0.8f, 1 }, set.timeAnims[3].frames.Select(f => f.time), new FloatEq());
		// Played, each frame's button lights in turn, the one added behind another too.
		Host.Exec("tap /Camera Container/TimeAnimUI/Play");
		var lit = new System.Collections.Generic.List<float>();
		for (int i = 0; i < 100 && Shown().boolPlaying; i++, Host.Frames(1))
			lit.AddRange(Object.FindObjectsOfType(typeof(DragButton)).Cast<DragButton>().Where(b => b.renderer.sharedMaterial == TimeAnimUI.Instance.highLightFrameMat).Select(b => ((AnimFrame)b.obj).time));
		Assert.Equal(new[] { 0, 0.3f, 0.6f, 0.8f, 1 }, lit.Distinct(), new FloatEq());
		Host.Exec("tap /UI/AnimSet/Move");
		Assert.Same(set.walkAnim, Shown());
		Assert.Equal(Host.Find("/UI/AnimSet/Move").transform.position.x, Host.Find("/UI/AnimSet/Rect").transform.position.x, 3);
		Host.Exec("tap /Camera Container/TimeAnimUI/Play");
		Assert.False(set.walkAnim.boolPlaying);

		// The super's last frame turned; played from the first, it ends there.
		Host.Exec("tap /UI/AnimSet/Super");
		Assert.Same(set.superAttack, Shown());
		Click(FramePoint(Shown().frames[2]));
		Host.Exec("tap /Body/Shoulder/box/meshcollider");
		Host.Frames(10);
		Host.Exec("drag /RotateBall/yAxis 0 300");
		Rotator joint = GameObject.Find("/Body/box").GetComponent<Rotator>();
		Quaternion turned = joint.rotation;
		Click(FramePoint(Shown().frames[0]));
		Host.Exec("tap /Camera Container/TimeAnimUI/Play");
		Assert.True(set.superAttack.boolPlaying && set.member.boolSuper);
		Host.Frames(30);
		Assert.False(set.superAttack.boolPlaying || set.member.boolSuper);
		Assert.Equal(turned, joint.rotation);

		Host.Exec("tap /UI/State");
		Host.Frames(35);
		Host.Exec("tap /UI/State");
		Host.Exec("tap /UICamera/QuestionDlg/OK");
		Host.Exec("level ManEditor");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(30);
		set = GameObject.Find("/Body").GetComponent<AnimSet>();
		Assert.Equal(new[] { "walk", "super", "0", "1", "2", "3" }, set.timeAnims.Select(a => a.name));
		Assert.Equal(new[] { 0, 0.3f, 0.6f, 0.8f, 1 }, set.timeAnims[3].frames.Select(f => f.time), new FloatEq());
		Assert.Equal(4, set.superAttack.allJoints.Count);
		int box = set.superAttack.allJoints.IndexOf(GameObject.Find("/Body/box").GetComponent<Rotator>());
		Assert.Equal(turned.eulerAngles, set.superAttack.frames[2].allJoints[box].angle);
		Assert.Empty(EngineHost.exceptions);
	}

	static string Page() { return Host.Find("/UICamera/HelpManager").GetComponentsInChildren<TextMesh>().Select(t => t.text).FirstOrDefault(); }
	static bool NextShown() { return Host.Find("/UICamera/Next").activeInHierarchy; }
	static void Next() { Host.Exec("tap /UICamera/Next"); }
	static bool NeedHelp() { bool b = true; GameSave.Instance.ReadFile("/needEditorHelp", ref b); return b; }

	// OK on the first visit's question walks the Test, Structure, Anim and Paint pages, each
	// waiting for what it asks (a tap on Edit too early is filtered out, a hammer dropped off the robot
	// keeps the page), then clears the flag and reloads the lab; the help button asks again.
	[Fact]
	public void LabTutorialWalksItsPagesAndTheHelpButtonRestartsIt()
	{
		Game.Start("ManEditor");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.Equal("Do you need lab tutorial?\nYou can enter tutorial any time.", QuestionDlg.Instance.content.text);
		Host.Exec("tap /UICamera/QuestionDlg/OK");
		Host.Frames(30);
		Assert.Equal(Lang.W("Test.Robot"), Page());
		Host.Exec("tap /UI/RobotSelect/Edit");
		Assert.Equal(MainUI.State.Test, MainUI.Instance.state);
		Next();
		Host.Exec("tap /UI/RobotSelect/Edit");
		Host.Frames(35);
		Next();

		Assert.Equal(Lang.W("Structure.Belt"), Page());
		Assert.False(NextShown());
		Host.Exec("drag /Camera Container/Belt/Side -100 0");
		Assert.True(NextShown());
		Next();
		Next();
		Assert.Equal(Lang.W("Structure.Add"), Page());
		Host.Exec("drag /Camera Container/Belt/Pivot/hammer -250 150");
		Host.Frames(3);
		Assert.Equal(Lang.W("Structure.Add"), Page());
		Host.Exec("drag /Camera Container/Belt/Pivot/hammer 0 150");
		Host.Frames(3);
		Assert.Equal(Lang.W("Structure.Next"), Page());
		Host.Exec("tap /UI/State");
		Host.Frames(35);
		Next();

		Assert.Equal(Lang.W("Anim.TimeBar1"), Page());
		Host.Exec("tap " + (GameObject.Find("/Body/Shoulder/hammer") ? "/Body/Shoulder/hammer" : "/Body/Leg/hammer") + "/meshcollider");
		Host.Frames(10);
		Next();
		Next();
		Assert.False(NextShown());
		Host.Exec("drag /RotateBall/yAxis 0 100");
		Assert.True(NextShown());
		Next();
		Click(Visible("/Body/Leg/meshcollider"));
		Assert.Equal("Leg", AttachObj.focusObj.name);
		Next();
		Host.Exec("tap " + bar);
		Assert.Equal(4, Shown().frames.Count);
		Next();
		Host.Exec("drag /RotateBall/yAxis 0 100");
		Next();
		Assert.Equal(Lang.W("Anim.TimeBar7"), Page());
		Assert.False(NextShown());
		Host.Exec("tap /Camera Container/TimeAnimUI/Play");
		Next();
		Host.Exec("tap /UI/State");
		Host.Frames(35);
		Next();

		Assert.Equal(Lang.W("Paint.Color"), Page());
		Next();
		Assert.True(NeedHelp());
		Next();
		Assert.False(NeedHelp());
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(30);
		Assert.False(Host.Find("/UICamera/QuestionDlg/OK").activeInHierarchy);

		Host.Exec("tap /UI/Help");
		Host.Exec("tap /UICamera/QuestionDlg/OK");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.Equal("Do you need lab tutorial?\nYou can enter tutorial any time.", QuestionDlg.Instance.content.text);
		Host.Exec("tap /UICamera/QuestionDlg/Cancel");
		Assert.False(NeedHelp());

		// Sent from the arena's hammer tutorial, the lab runs the change-robot pages instead.
		GameSave.Instance.WriteFile("/ChangeRobot_needHelp", true);
		Host.Exec("level ManEditor");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.Equal(Lang.W("ChangeRobot.Select"), Page());
		Next();
		Assert.Equal(Lang.W("ChangeRobot.Play"), Page());
		Next();
		bool need = true;
		GameSave.Instance.ReadFile("/ChangeRobot_needHelp", ref need);
		Assert.False(need);
		Assert.Empty(EngineHost.exceptions);
	}

	class FloatEq : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.01f; }
		public int GetHashCode(float f) { return 0; }
	}
}
