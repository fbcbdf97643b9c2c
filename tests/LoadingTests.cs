using System.IO;
using System.Linq;
using BECodeLib;
using UnityEngine;
using Xunit;

public class LoadingTests
{
	static string SavedNextLevel(string dir)
	{
		var save = new BECode();
		save.Load(Path.Combine(dir, "save.bytes"));
		save.FindNode("/nextLevelName");
		save.Read(out string name);
		return name;
	}

	// A first start goes through preScene to the saved default, the arena; the pause dialog's Lab
	// button saves the lab as the next level, and preScene blinks its text, shows tips (Space for
	// another) and loads it.
	[Fact]
	public void PreSceneShowsTipsAndLoadsTheSavedNextLevel()
	{
		string dir = Game.Start();
		Host.Frames(5);
		Assert.Equal("Game 1", Application.loadedLevelName);
		Assert.Equal("Game 1", SavedNextLevel(dir));

		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		for (int i = 0; i < 3; i++) Host.Exec("tap /UICamera/Next");
		Host.Exec("tap /UICamera/RobotUI/ESC");
		Host.Exec("tap /UICamera/PauseDlg/Lab");
		Assert.Equal("preScene", Application.loadedLevelName);
		Assert.Equal("ManEditor", SavedNextLevel(dir));

		TextMesh loading = Host.Find("/Main Camera/LoadingText").GetComponent<TextMesh>(), tip = Host.Find("/Main Camera/Tip").GetComponent<TextMesh>();
		string[] tips = Host.Find("/Main Camera/ItemShow").GetComponent<ItemShow>().tips.Select(t => "Tips:" + t).ToArray();
		Assert.Equal("Loading", loading.text);
		Host.Frames(1);
		Assert.Equal("Loading.", loading.text);
		Assert.Contains(tip.text, tips);
		// Space rolls a tip again (the text is cleared first, as the roll may give the same tip).
		tip.text = "";
		Host.Key(KeyCode.Space, true);
		Host.Frames(1);
		Host.Key(KeyCode.Space, false);
		Assert.Contains(tip.text, tips);
		Assert.Equal("ManEditor", Application.loadedLevelName);
		Assert.Empty(EngineHost.exceptions);
	}
}
