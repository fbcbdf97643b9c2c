using UnityEngine;
using Xunit;

public class LabTests
{
	// Lab start as a new user: title panel, no tutorial, the saved robot, and the state button's round.
	static void OpenLab()
	{
		Game.Start("ManEditor");
		Host.Frames(5);
		Assert.True(Host.Find("/UICamera/MainPanel/backBoard").activeInHierarchy);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.Equal("Do you need lab tutorial?\nYou can enter tutorial any time.", QuestionDlg.Instance.content.text);
		Host.Exec("tap /UICamera/QuestionDlg/Cancel");
		Host.Frames(40);
	}

	[Fact]
	public void TitleTapShowsTheRobotAndTheStateButtonCycles()
	{
		OpenLab();
		Assert.False(Host.Find("/UICamera/MainPanel").activeInHierarchy);
		Assert.NotNull(GameObject.Find("/Body/Leg"));
		Assert.Equal(MainUI.State.Test, MainUI.Instance.state);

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
		Assert.True(Host.Find("/Scene/Walls/Sphere").renderer.enabled);

		Host.Exec("tap /UI/State");
		Assert.Equal(MainUI.State.Paint, MainUI.Instance.state);
		Host.Frames(40);
		Assert.False(MainUI.Instance.boolAnimating);
		Assert.True(ColorPick.Instance.enabled);

		Host.Exec("tap /UI/State");
		Assert.Equal("Save Changes?", QuestionDlg.Instance.content.text);
		Host.Exec("tap /UICamera/QuestionDlg/OK");
		Assert.Equal(MainUI.State.Test, MainUI.Instance.state);
		Host.Frames(40);
		Assert.False(MainUI.Instance.boolAnimating);
		Assert.Empty(EngineHost.exceptions);
	}
}
