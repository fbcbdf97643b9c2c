/*
 * Runs the waves of enemies for one level. It reads the saved level, picks the enemy type and the
 * wave sizes from per-level lists, and spawns enemies at the birth points. Each birth point's
 * reload callback counts down the active spawns. When none are left, it either starts the next,
 * larger wave or records a win, saves the next level and shows a dialog whose OK calls StartLevel
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WaveManager : MonoBehaviour {
	public int leftNum;
	public float startDifficultLevel = -10;
	public float bossAddLevel = 3;
	public float levelIncRate = 1;
	public float difficultLevel{
		get{
			// Types cycle with the level: with three types, level 4 uses index 1.
			string curType = enemyTypes [waveLevel%enemyTypes.Length];
			// With the defaults, level 12 gives 12 * 1 - 10 = 2, plus 3 on a boss level.
			return waveLevel * levelIncRate + startDifficultLevel + 
				(curType == "boss" ? bossAddLevel : 0);
		}
	}
	public int waveLevel { get; private set; }
	public List<int> maxCoNumPerWave;
	public List<int> totalNumPerWave;
	public List<NetBirthPoint> birthPoints;
	public static WaveManager Instance { get; private set; }
	void Awake(){
		Instance = this;

		int level = waveLevel;
		GameSave.Instance.ReadFile ("/waveLevel", ref level);
		waveLevel = level;
	}
	void Start () 
	{
		foreach (NetBirthPoint point in birthPoints) 
			point.cbOnReload += OnEnemyDie;
		StartLevel ();
	}
	void OnEnemyDie()
	{
		activeBirthNum--;
		if (activeBirthNum <= 0) 
		{
			if (leftNum > 0)
			{
				// Each cleared wave adds one concurrent spawn, capped by the level maximum and by
				// what is left: with coNum 1, max 3 and 1 left, the result is 1.
				coNum = Mathf.Min(++coNum,maxCoNum,leftNum);
				StartWave ();
			}
			else
				Win ();
		}
	}
	public string[] enemyTypes;
	System.Random rnd;
	int activeBirthNum;
	int coNum;
	int maxCoNum;
	string enemyType;
	struct EnemyInfor{
		string file;
		int level;
	}
	void Win()
	{
		KWFlurry.LogEvent ("Level " + (waveLevel + 1) + " Win");
		ScoreDlg.Instance.Show ("Win Level "+(waveLevel+1), true).cbOnOK = StartLevel;
		// Paid before the increment, so the bonus is the won level's, as the dialog shows.
		CrossScene.Instance.coins += Account.Instance.TotalWinBonus;
		waveLevel ++;
		GameSave.Instance.WriteFile ("/waveLevel", waveLevel);
		foreach (var generator in GameObject.Find ("/Dynamic").GetComponentsInChildren<DynamicGenerator>()) {
			generator.Generate ();
		}
	}
	public void Loose()
	{
		StartCoroutine (IEnumeratorLooseDlg ());
	}
	IEnumerator IEnumeratorLooseDlg()
	{
		yield return new WaitForSeconds (2);
		KWFlurry.LogEvent ("Loose Level " + (waveLevel + 1));
		ScoreDlg.Instance.Show ("Retry Level "+(waveLevel+1),false).cbOnOK = 
			() => {
				CrossScene.Instance.LoadLevelAdditive("Game 1");
			};
		CrossScene.Instance.coins += Account.Instance.TotalLooseBonus;
	}
	void OnRetryLevel()
	{
		CrossScene.Instance.LoadLevelAdditive("Game 1");
	}

	public void StartLevel()
	{
		// Levels past the end of the list reuse its last entry.
		int levelIdx = Mathf.Min (waveLevel, totalNumPerWave.Count-1);
		leftNum = totalNumPerWave [levelIdx];
		maxCoNum = maxCoNumPerWave [levelIdx];
		coNum = activeBirthNum = 1;
		// Seeding with the level makes a retried level pick the same enemies in the same order.
		rnd = new System.Random (waveLevel);
		enemyType = enemyTypes [waveLevel % enemyTypes.Length];

		if (enemyType == "boss")
		{
			// only generate one boss per level
			leftNum = maxCoNum = 1;
			InforUI.Instance.SetText ("Level "+(waveLevel+1)+" Boss Fight!!!",120,8);
		}
		else 
			InforUI.Instance.SetText ("Level "+(waveLevel+1),120,5);
		StartWave ();
		Account.Instance.Reset ();
		SupplyPanel.Instance.Reset ();
		if (waveLevel == 1)
			StartCoroutine (IEnumeratorChangHammerTutorial (10));
		else if (waveLevel == 2) {
			bool needHelp = true;
			GameSave.Instance.ReadFile ("/needEditorHelp", ref needHelp);
			if (needHelp)
				StartCoroutine (LevelManager.Instance.ToEditTutorial ());
		}
	}
	IEnumerator IEnumeratorChangHammerTutorial(float time)
	{
		yield return new WaitForSeconds (time);
		LevelManager.Instance.ChangHammerTutorial ();
	}
	[ContextMenu("Kill All Enemy")]
	public void KillAllEnemy()
	{
		// Iterating a copy keeps the loop on a snapshot while OnDie runs.
		RobotMember[] allEnemy = new RobotMember[RobotList.Instance.redTeam.Count];
		RobotList.Instance.redTeam.CopyTo (allEnemy);
		foreach (RobotMember robot in allEnemy)
			robot.OnDie (true);
	}
	void StartWave()
	{
		List<string> enemys = new List<string> ();
		string path = "enemy/" + enemyType;
		Object[] assets = Resources.LoadAll (path);
		foreach (Object asset in assets) {
			TextAsset textAsset = asset as TextAsset;
			enemys.Add (path + "/" + textAsset.name);
		}
		// Birth points are taken by index from zero, so coNum must not exceed birthPoints.Count.
		for (int i = 0; i < coNum; i++) {
			NetBirthPoint point = birthPoints [i];
			point.level = difficultLevel;
			point.NetInitial (enemys[rnd.Next(enemys.Count)]);
		}
		// leftNum counts enemies not yet spawned, while activeBirthNum counts those OnEnemyDie
		// still waits for.
		leftNum -= coNum;
		activeBirthNum = coNum;
	}
}
