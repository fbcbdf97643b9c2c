/*
 * Checks the title panel's buttons, the reward callback's effect on the save, and pieces of the
 * fight and score UI by starting scenes and reading scene objects and the save. CaptureLog swaps
 * the log hook for a list. Calls that leave the game, such as opening an address or showing an
 * advert, can then be asserted as logged lines. Shown reads activeInHierarchy, so an object under
 * a hidden parent counts as hidden. Each test ends by asserting that no exception was recorded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BECodeLib;
using UnityEngine;
using Xunit;

public class PanelTests
{
	const string panel = "/UICamera/MainPanel/";

	static List<string> CaptureLog()
	{
		var lines = new List<string>();
		// Every later log line goes to the returned list. Another CaptureLog call replaces the
		// hook with a new list.
		Debug.logged = lines.Add;
		return lines;
	}

	static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }

	// The title panel's buttons, then a tap on the board starts the arena, and the lab likewise.
	[Fact]
	public void TitlePanelOpensLinksAndCreditsAndStartsTheScene()
	{
		// The capture starts before Game.Start, so lines logged while the scene starts are kept.
		List<string> log = CaptureLog();
		Game.Start();
		Host.Frames(5);
		// The logged line ends in a space and must match exactly.
		Assert.Contains("KWChartBoost.ShowInterstitial ", log);

		// Credits hide the title and the tap text, and a tap on the board brings them back.
		Host.Exec("tap " + panel + "creditBtn");
		Assert.True(Shown(panel + "creditBoard/text"));
		Assert.False(Shown(panel + "title") || Shown(panel + "tapText"));
		Host.Exec("tap " + panel + "backBoard");
		Assert.False(Shown(panel + "creditBoard"));
		Assert.True(Shown(panel + "title") && Shown(panel + "tapText"));

		// Each link button logs "OpenURL " plus the address. Substring(8) drops that 8-character
		// prefix, and the addresses must come in tap order.
		foreach (string b in new[] { "rateButton", "facebookBtn", "twitterBtn" }) Host.Exec("tap " + panel + b);
		Assert.Equal(new[] { "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID",
			"http://www.facebook.com/?sk=welcome#!/examplegame", "https://twitter.com/#!/examplegame" },
			log.Where(l => l.StartsWith("OpenURL ")).Select(l => l.Substring(8)));

		// The first tap plays StartUpperBarDown forwards, and it ends within 20 frames. A second
		// tap plays it backwards (speed -1) from a time before its end.
		AnimationState down = Host.Find(panel + "upperBoard").animation["StartUpperBarDown"];
		Host.Exec("tap " + panel + "upperBoard");
		Assert.True(down.enabled && down.speed == 1);
		Host.Frames(20);
		Assert.False(down.enabled);
		Host.Exec("tap " + panel + "upperBoard");
		Assert.True(down.enabled && down.speed == -1 && down.time < down.length);

		// The level manager stays off until the board is tapped.
		Assert.False(LevelManager.Instance.enabled);
		Host.Exec("tap " + panel + "backBoard");
		Assert.False(Shown("/UICamera/MainPanel"));
		Assert.True(LevelManager.Instance.enabled && SmoothCamera.Instance.enabled);

		// A second Start loads the lab. Its UI scripts likewise wait for the board tap.
		Game.Start("ManEditor");
		Host.Frames(5);
		Assert.False(MainUI.Instance.enabled);
		Host.Exec("tap " + panel + "backBoard");
		Assert.False(Shown("/UICamera/MainPanel"));
		Assert.True(LabHelper.Instance.enabled && MainUI.Instance.enabled && RobotAttribute.Instance.enabled
			&& PartsAttribute.Instance.enabled && RobotSelectUI.Instance.enabled);
		Assert.Empty(EngineHost.exceptions);
	}

	// TapJoy's points are saved at once, added to the coins once and shown; OK brings the panel back.
	[Fact]
	public void TapJoyPointsAreSavedAddedOnceAndShown()
	{
		string dir = Game.Start();
		Host.Frames(5);
		// The points callback is called directly with 50. The save file on disk already holds the
		// points before any frame runs.
		KWTapJoy.tapJoyDelegate(50);
		var save = new BECode();
		save.Load(Path.Combine(dir, "save.bytes"));
		save.FindNode("/tapjoyCoins");
		save.Read(out int saved);
		Assert.Equal(50, saved);

		Host.Frames(5);
		// Five frames later the points are in the coins, and the dialog covers the title panel.
		Assert.Equal(50, CrossScene.Instance.coins);
		Assert.Equal("got 50 free coins", TapJoyDlg.Instance.content.text);
		Assert.True(Shown("/UICamera/TapJoyDlg/OK"));
		Assert.False(Shown(panel + "backBoard") || Shown(panel + "title"));

		Host.Exec("tap /UICamera/TapJoyDlg/OK");
		Assert.False(Shown("/UICamera/TapJoyDlg/OK") || Shown("/UICamera/TapJoyDlg/back"));
		Assert.True(Shown(panel + "backBoard") && Shown(panel + "title"));
		Host.Frames(5);
		// left starts at -1, so reading 0 shows that the stored points were set back to 0 after
		// they were added.
		int coins = 0, left = -1;
		GameSave.Instance.ReadFile("/coins", ref coins);
		GameSave.Instance.ReadFile("/tapjoyCoins", ref left);
		Assert.Equal(50, coins);
		Assert.Equal(0, left);
		Assert.Empty(EngineHost.exceptions);
	}

	// The arena's fight UI: the power bar shrinks to the power left, keeping its right end; the shield
	// icon dims when no power is left.
	[Fact]
	public void PowerBarAndShieldIconFollowThePlayersPower()
	{
		Game.Start();
		Host.Frames(5);
		Host.Exec("tap " + panel + "backBoard");
		Host.Frames(5);
		for (int i = 0; i < 3; i++) Host.Exec("tap /UICamera/Next");
		RobotMember player = RobotUI.Instance.member;
		Transform bar = Host.Find("/UICamera/RobotUI/Bars/PowerBar").transform;
		Material shield = Host.Find("/UICamera/RobotUI/ShieldIcon").renderer.material;
		// right is the bar's right edge: its centre plus half its width.
		float right = bar.localPosition.x + bar.localScale.x / 2;

		// At half power the scale is 1.3, which puts the full bar's width at 2.6. The right edge
		// stays where it was, and the texture is squeezed to half.
		player.CostPower(player.maxPower / 2, 100);
		Host.Frames(2);
		Assert.Equal(1.3f, bar.localScale.x, 4);
		Assert.Equal(right, bar.localPosition.x + bar.localScale.x / 2, 4);
		Assert.Equal(new Vector2(0.5f, 1), bar.renderer.material.mainTextureScale);
		Assert.Equal(1, shield.GetFloat("_Reflect"));

		// Spending the whole max power empties the bar and dims the shield to 0.1.
		player.CostPower(player.maxPower, 100);
		Host.Frames(2);
		Assert.Equal(0, bar.localScale.x);
		Assert.Equal(0.1f, shield.GetFloat("_Reflect"));
		Assert.Empty(EngineHost.exceptions);
	}

	// The score dialog's numbers stay hidden for 0.2 s, then count up to their value over 0.5 s and end on it.
	[Fact]
	public void ScoreNumbersCountUp()
	{
		Game.Start();
		Host.Frames(20);
		// The kill count is set before Show, so the kill number counts up to 3.
		Account.Instance.enemyKilled = 3;
		ScoreDlg.Instance.Show("Win Level 1", true);
		AutoIncNum kills = ScoreDlg.Instance.killText;
		var shown = new List<string>();
		for (int i = 0; i < 5; i++) { Host.Frames(1); Assert.False(kills.renderer.enabled); }
		// Blank texts are dropped, and Distinct keeps the order, so the count must run 1, 2, 3 and
		// stop on 3.
		for (int i = 0; i < 20; i++) { Host.Frames(1); shown.Add(kills.GetComponent<TextMesh>().text); }
		Assert.True(kills.renderer.enabled);
		Assert.Equal(new[] { "1", "2", "3" }, shown.Where(t => t != "").Distinct());
		// Every number in the dialog ends showing its own target value.
		Assert.All(ScoreDlg.Instance.GetComponentsInChildren<AutoIncNum>(), n => Assert.Equal(n.number.ToString(), n.GetComponent<TextMesh>().text));
		Assert.Empty(EngineHost.exceptions);
	}

	// Space shows the test panel, 1 flips god mode there, Space hides it; held, Space toggles it once.
	[Fact]
	public void SpaceTogglesTheTestPanel()
	{
		Game.Start("Game 1");
		Host.Frames(2);
		Assert.False(Shown("/UICamera/TestCase"));
		Host.Exec("key Space");
		// The panel lists three switches and their current values.
		Assert.Equal("1 God mode: False\n2 Move force: True\n3 AI move force: True", TestCase.Instance.GetComponent<TextMesh>().text);
		Host.Exec("key Alpha1");
		Assert.True(CrossScene.Instance.boolGodMod);
		Assert.StartsWith("1 God mode: True", TestCase.Instance.GetComponent<TextMesh>().text);
		Host.Exec("key Space");
		Assert.False(Shown("/UICamera/TestCase"));
		// Holding Space shows the panel, and it is still shown a frame later, so a held key
		// toggles only once.
		Host.Exec("keydown Space");
		Assert.True(Shown("/UICamera/TestCase"));
		Host.Frames(1);
		Assert.True(Shown("/UICamera/TestCase"));
		Assert.Empty(EngineHost.exceptions);
	}

	// A drop container (a GUITexture button) sees the mouse over its rectangle only.
	[Fact]
	public void DropContainerSeesTheMouseOverIt()
	{
		Game.Start("ManEditor");
		// The GUITexture's screen rectangle comes from its viewport point at the centre and its
		// 0.1 scale. On the host's screen x = 500 falls inside it and 600 outside.
		GameObject go = Build.Obj("DropContainer", null, new Vector3(0.5f, 0.5f, 0));
		go.transform.localScale = new Vector3(0.1f, 0.1f, 1);
		Build.Add<GUITexture>(go);
		Build.Add<TouchObj>(go);
		DropContainer drop = Build.Add<DropContainer>(go);
		Host.Exec("move 500 330");
		Assert.True(drop.IsTouchOver());
		Host.Exec("move 600 330");
		Assert.False(drop.IsTouchOver());
		Assert.Empty(EngineHost.exceptions);
	}
}
