/*
 * Tracks kills and the best combo of a round and turns them into coins. Both bonuses scale by
 * coinsExp raised to the wave's difficultLevel. The loss reward is their sum, doubled under
 * DoubleCoins, and a win pays five times that.
 */
using UnityEngine; using System.Collections; public class Account : MonoBehaviour {

	public int enemyKilled;

	public int maxCombos;

	public static Account Instance { get; private set; }

	void Awake() { Instance = this;

	}

	public void Reset()

	{

		enemyKilled = 0;

		maxCombos = 0;

	}

	public int KillBonus { get {

			return (int)(enemyKilled * 10 * Mathf.Pow(CommonPrefabs.Instance.coinsExp, WaveManager.Instance.difficultLevel));
		} }

	/// <summary>
	/// Grows 15% per combo, e.g. maxCombos 2 gives 10 × 1.3225 ≈ 13.2 before the difficulty factor;
	/// zero combos give nothing.
	/// </summary>
	public int ComboBonus {
		get {
			if (maxCombos > 0)

			{ return (int)(10 * Mathf.Pow(1.15f, maxCombos) * Mathf.Pow(CommonPrefabs.Instance.coinsExp, WaveManager.Instance.difficultLevel));
			}
			else return 0;

		}
	}

	public int WinBonusRate { get {

			return 5;

		} }

	public int TotalLooseBonus { get {

			return (KillBonus + ComboBonus) * (CrossScene.Instance.DoubleCoins ? 2 : 1);

		} }

	public int TotalWinBonus { get {

			return TotalLooseBonus * WinBonusRate;

		} }

}
