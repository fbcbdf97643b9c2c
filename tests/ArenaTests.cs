using UnityEngine;
using Xunit;

public class ArenaTests
{
	// The arena after the title panel and the fight tutorial's three pages: the player's robot.
	static RobotMember Fight()
	{
		Game.Start();
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		for (int i = 0; i < 3; i++) Host.Exec("tap /UICamera/Next");
		return RobotUI.Instance.member;
	}

	// The start a new user sees: the title panel, a tap into wave 1, pause, and the lab through preScene.
	[Fact]
	public void TitleTapStartsWaveOneAndPauseLeadsToLab()
	{
		Game.Start();
		Host.Frames(5);
		Assert.Equal("Game 1", Application.loadedLevelName);
		Assert.True(Host.Find("/UICamera/MainPanel/backBoard").activeInHierarchy);

		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.False(Host.Find("/UICamera/MainPanel").activeInHierarchy);
		RobotMember player = RobotUI.Instance.member;
		Assert.NotNull(player);
		Assert.False(player.boolAI);
		Assert.Contains(player, RobotList.Instance.blueTeam);
		Assert.NotEmpty(RobotList.Instance.redTeam);
		Assert.Equal(0, WaveManager.Instance.waveLevel);

		// The first game shows the fight tutorial; its next button turns its three pages.
		for (int i = 0; i < 3; i++) Host.Exec("tap /UICamera/Next");
		Assert.False(HelpManager.Instance.enabled);

		Host.Exec("tap /UICamera/RobotUI/ESC");
		Assert.True(PauseDlg.Instance.enabled);
		Assert.Equal(0, Time.timeScale);
		Host.Exec("tap /UICamera/PauseDlg/Lab");
		Host.Frames(5);
		Assert.Equal("ManEditor", Application.loadedLevelName);
		Assert.Empty(EngineHost.exceptions);
	}

	// Job 1: the last death of the wave shows the score dialog, pays the win bonus and saves the next
	// level; its next button starts level 2.
	[Fact]
	public void ClearingTheWaveWinsTheLevel()
	{
		Fight();
		for (int k = 0; k < 3 && !ScoreDlg.Instance.enabled; k++)
		{
			WaveManager.Instance.KillAllEnemy();
			Host.Frames(200);
		}
		Assert.True(ScoreDlg.Instance.enabled);
		Assert.Equal("Win Level 1", ScoreDlg.Instance.title.text);
		Assert.True(CrossScene.Instance.coins > 0);
		int saved = 0;
		GameSave.Instance.ReadFile("/waveLevel", ref saved);
		Assert.Equal(1, saved);

		Host.Exec("tap /UICamera/ScoreDlg/Next");
		Host.Frames(30);
		Assert.False(ScoreDlg.Instance.enabled);
		Assert.StartsWith("Level 2", Host.Find("/InforUI").guiText.text);
		Assert.NotEmpty(RobotList.Instance.redTeam);
		Assert.Empty(EngineHost.exceptions);
	}

	// Job 2: W walks the robot along its heading; the mouse turns it.
	[Fact]
	public void KeysWalkAndMouseTurns()
	{
		RobotMember player = Fight();
		Vector3 start = player.bodyMove.leg.position;
		Host.Exec("keydown W");
		Host.Frames(20);
		Host.Exec("keyup W");
		Assert.True(Vector3.Distance(start, player.bodyMove.leg.position) > 1);

		float rotY = player.bodyMove.rotY;
		Host.Exec("move 300 300");
		Assert.NotEqual(rotY, player.bodyMove.rotY);
		Assert.Empty(EngineHost.exceptions);
	}

	// Job 7: a tap on the health bar raises the supply panel; buying with no coins is refused and
	// opens the coin dialog.
	[Fact]
	public void SupplyRefusesWithoutCoins()
	{
		RobotMember player = Fight();
		Host.Exec("tap /UICamera/RobotUI/StatePanel");
		Host.Frames(15);
		Assert.True(Host.Find("/UICamera/RobotUI/SupplyPanel/Health").activeInHierarchy);

		player.health = player.maxHealth / 2;
		Host.Exec("tap /UICamera/RobotUI/SupplyPanel/Health");
		Assert.Equal(player.maxHealth / 2, player.health);
		Assert.True(Host.Find("/UICamera/CoinDlg").activeInHierarchy);
		Assert.Empty(EngineHost.exceptions);
	}
}
