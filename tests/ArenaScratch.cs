using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ArenaScratch
{
	readonly ITestOutputHelper o;
	public ArenaScratch(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Hammer()
	{
		string dir = Game.Start();
		GameSave.Instance.WriteFile("/waveLevel", 1);
		GameSave.Instance.WriteFile("/Game_needHelp", false);
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(400);
		o.WriteLine("help " + HelpManager.Instance.enabled + " ts " + Time.timeScale + " " + Host.Show("/UICamera/Next"));
		Host.Exec("tap /UICamera/Next");
		Host.Frames(5);
		o.WriteLine(Application.loadedLevelName + " exc " + EngineHost.exceptions.Count);
		Game.Start();
		GameSave.Instance.WriteFile("/waveLevel", 2);
		GameSave.Instance.WriteFile("/Game_needHelp", false);
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(10);
		o.WriteLine("toedit help " + HelpManager.Instance.enabled + " ts " + Time.timeScale);
		Host.Exec("tap /UICamera/Next");
		Host.Frames(5);
		o.WriteLine(Application.loadedLevelName + " exc " + EngineHost.exceptions.Count);
		foreach (var e in EngineHost.exceptions) o.WriteLine(e.ToString());
	}
}
