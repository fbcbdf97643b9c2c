using UnityEngine;
using Xunit;

public class LoadingTests
{
	[Fact]
	public void PreSceneLoadsTheSavedNextLevel()
	{
		Game.Start();
		Host.Frames(5);
		Assert.Equal("Game 1", Application.loadedLevelName);
		Assert.Equal("Game 1", GameSave.Instance.be.FindNode("/nextLevelName") != null ? CrossScene.Instance.nextLevelName : null);
		Assert.Empty(EngineHost.exceptions);
	}
}
