using UnityEngine;
using System.Collections;

/// <summary>
/// The arena's manager. It stays disabled while the main panel shows; once enabled it brings in the
/// player's selected robot at birthPoint and runs the arena tutorial while "/Game_needHelp" holds.
/// </summary>
public class LevelManager : MonoBehaviour
{
	public static LevelManager Instance { get; private set; }

	public NetBirthPoint birthPoint;

	void Awake()
	{
		Instance = this;
		CrossScene.Instance.state = CrossScene.State.Game;
		// The last arena's pooled pieces went with its scene.
		PiecePool.Clear();
	}

	void Start()
	{
		// The title panel left touches on its Popup layer; the fight's pads need them all.
		InputManager.SetFilterLevel(InputManager.FilterLevel.None);
		RobotObjSelectUI select = RobotObjSelectUI.Instance;
		birthPoint.team = Team.Blue;
		birthPoint.boolAI = false;
		birthPoint.NetInitial(GameSave.robotsDir + "/" + select.GetSelectRobot(select.GetRobotFiles()));

		bool needHelp = true;
		GameSave.Instance.ReadFile("/Game_needHelp", ref needHelp);
		if (needHelp)
		{
			HelpManager.State state = HelpManager.Instance.GetState("Game");
			HelpManager.Instance.Show("Game", false);
			state.onFinishAllPage = delegate(){
				GameSave.Instance.WriteFile("/Game_needHelp", false);
			};
		}
	}

	// Pauses the fight, once while "/ChangHammer_needHelp" holds and not after it has ended, to show
	// how to swap to the hammer robot; its end sends the player to the lab, where LabHelper runs the
	// change-robot help.
	public void ChangHammerTutorial()
	{
		bool needHelp = true;
		GameSave.Instance.ReadFile("/ChangHammer_needHelp", ref needHelp);
		if (!needHelp || ScoreDlg.Instance.enabled)
			return;
		HelpManager.State state = HelpManager.Instance.GetState("ChangHammer");
		HelpManager.Instance.Show("ChangHammer", true);
		state.onFinishAllPage = delegate(){
			GameSave.Instance.WriteFile("/ChangHammer_needHelp", false);
			GameSave.Instance.WriteFile("/ChangeRobot_needHelp", true);
			CrossScene.Instance.LoadLevelAdditive("ManEditor");
		};
	}

	// Waits until the player's robot is in (after Start has shown any fight help) with no other
	// tutorial showing, then points the player to the lab, which offers its tutorial while
	// "/needEditorHelp" holds.
	public IEnumerator ToEditTutorial()
	{
		while (!RobotUI.Instance.member || HelpManager.Instance.enabled)
			yield return null;
		HelpManager.State state = HelpManager.Instance.GetState("ToEdit");
		HelpManager.Instance.Show("ToEdit", true);
		state.onFinishAllPage = delegate(){
			CrossScene.Instance.LoadLevelAdditive("ManEditor");
		};
	}
}
