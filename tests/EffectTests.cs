using UnityEngine;
using Xunit;

public class EffectTests
{
	// The host's render step: the main camera's bloom hands the frame to the glass materials (the energy
	// shield's) as their back surface and stays on (the frame is ARGB32); the title bar's AutoRot turns it
	// by speed radians per draw.
	[Fact]
	public void RenderStepRunsBloomAndAutoRot()
	{
		Game.Start("Game 1");
		BloomEffect bloom = CommonPrefabs.Instance.cameraMain.GetComponent<BloomEffect>();
		AutoRot rot = Host.Find("/UICamera/MainPanel/bar").GetComponent<AutoRot>();
		Host.Frames(3);
		var back = (RenderTexture)bloom.glassMats[0].GetTexture("_BackSurface");
		Assert.Equal((960, 640, RenderTextureFormat.ARGB32), (back.width, back.height, back.format));
		Assert.True(bloom.enabled);
		Assert.Equal(3 * rot.speed * Mathf.Rad2Deg, rot.transform.eulerAngles.y, 3);
		// Turned off and on again, it renders on.
		bloom.enabled = false;
		bloom.enabled = true;
		Host.Frames(1);
		Assert.Empty(EngineHost.exceptions);
	}

	// The lab puts a joint ball on each jointed part: stopped and hidden until enabled (as the rotate
	// ball does for the focused part), and again when disabled.
	[Fact]
	public void JointBallPlaysOnlyWhileEnabled()
	{
		Game.Start("ManEditor");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Exec("tap /UICamera/QuestionDlg/Cancel");
		Host.Frames(1);
		GameObject ball = Host.Find("/Body/stick/Joint Ball");
		Assert.False(ball.particleSystem.isPlaying || ball.renderer.enabled);
		ball.GetComponent<JointBall>().enabled = true;
		Assert.True(ball.particleSystem.isPlaying && ball.renderer.enabled);
		ball.GetComponent<JointBall>().enabled = false;
		Assert.False(ball.particleSystem.isPlaying || ball.renderer.enabled);
		Assert.Empty(EngineHost.exceptions);
	}

	// A hit effect as MeleeObj.Shock makes it: it plays, goes back to the pool after a second, comes
	// out of the pool playing again and outlives a level load.
	[Fact]
	public void HitParticleReturnsToItsPoolAndOutlivesALevel()
	{
		Game.Start("Game 1");
		Host.Frames(1);
		Assert.Null(PoolManager<HitParticle>.Instance.Pull());
		var hit = Object.Instantiate(CommonPrefabs.Instance.hitEffect);
		CommonPrefabs.Instance.StartCoroutine(hit.CoroutineDisable(1));
		Assert.True(hit.gameObject.activeSelf && hit.particleSystem.isPlaying);
		Host.Frames(35);
		Assert.False(hit.gameObject.activeSelf);
		hit.particleSystem.Stop();
		Assert.Same(hit, PoolManager<HitParticle>.Instance.Pull());
		Assert.True(hit.gameObject.activeSelf && hit.particleSystem.isPlaying);
		Host.Exec("level Game 1");
		Assert.True(hit);
		Assert.Empty(EngineHost.exceptions);
	}
}
