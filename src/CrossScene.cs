/*
 * Keeps game-wide settings and the player's coin balances in one lazily created ScriptableObject
 * singleton. The coin, double-coin, TapJoy-coin and next-level properties write each new value to
 * GameSave when set, and Instance reads the saved coin values back on first access. That first
 * access also registers the Unity value types BECode needs and initializes the Chartboost and
 * TapJoy services, wiring TapJoy's callback into the TapJoy coin count.
 */
using UnityEngine;
using BECodeLib;

public class CrossScene : ScriptableObject
{
	public bool boolGodMod;

	private bool m_DoubleCoins;
	private int m_coins;
	private int m_coins_tapjoy;
	private string m_NextLevelName;

	public delegate void CBOnCall();
	public CBOnCall cbOnCall;
	
	public enum State
	{
		Unknow,
		ManEditor,
		Game
	}
	public State state;
	public uint version = 53;

	/// <summary>
	/// All enemy's damage
	/// </summary>
	public float enemyDamage = 0.5f;

	/// <summary>
	/// All enemy's HP
	/// </summary>
	public float enemyHP = 100f;
	public float mouseSpeed = 2;
	public bool boolEnableMoveForce = true;
	public bool boolAIEnableMoveForce = true;

    /// <summary>
    /// Setting coins refreshes the coin dialog and saves the value at once; the getter only returns
    /// the field.
    /// </summary>
    public int coins
    {
        get
        {
            return m_coins;
        }
        set
        {
            m_coins = value;
            CoinDlg.Instance.SetAccount();
            GameSave.Instance.WriteFile<int>("/coins", value);
        }
    }

    public bool DoubleCoins
    {
        get
        {
            return m_DoubleCoins;
        }
        set
        {
            m_DoubleCoins = value;
            GameSave.Instance.WriteFile<bool>("/doubleCoins", value);
        }
    }

    public bool Purchase(int value)
    {
        // A short balance deducts nothing and opens the coin dialog: with 100 coins, Purchase(150)
        // returns false and coins stay at 100.
        if (coins >= value)
        {
            coins -= value;            
            return true;
        }
        CoinDlg.Instance.Show(true);
        return false;
    }

    public int CoinsTapJoy
    {
        get
        {
            return m_coins_tapjoy;
        }
        set
        {
            m_coins_tapjoy = value;
            GameSave.Instance.WriteFile<int>("/tapjoyCoins", value);
        }
    }

    public string nextLevelName
    {
        get
        {            
            if (m_NextLevelName == null)
            {
                GameSave.Instance.ReadFile<string>("/nextLevelName", ref m_NextLevelName);
            }
            // The default goes through the setter, so "Game 1" is also written to the save file.
            if (m_NextLevelName == null) nextLevelName = "Game 1";
            return m_NextLevelName;
        }

        set
        {
            m_NextLevelName = value;
            GameSave.Instance.WriteFile<string>("/nextLevelName", m_NextLevelName);
        }
    }

    private static readonly string chartboostAppID = "CHARTBOOST_APP_ID";
	private static readonly string chartboostAppsignature = "CHARTBOOST_APP_SIGNATURE";

	private static readonly string tapJoyAppID = "TAPJOY_APP_ID";
	private static readonly string tapJoyAppSecretKey = "TAPJOY_APP_SECRET_KEY";

	private static CrossScene instance;
	private static bool boolInitialBECode;
	public static void InitialBECode()
	{
		// Repeat calls do nothing, so the custom types are registered once per run.
		if (boolInitialBECode) return;
		boolInitialBECode = true;
		BECode.Node.AddCustomType(typeof(byte[]));
		BECode.Node.AddCustomType(typeof(Vector2));
		BECode.Node.AddCustomType(typeof(Vector3));
		BECode.Node.AddCustomType(typeof(Vector4));
		BECode.Node.AddCustomType(typeof(Quaternion));
		BECode.Node.AddCustomType(typeof(Matrix4x4));
		BECode.Node.AddCustomType(typeof(Color32));
	}

    public static CrossScene Instance
    {
        get
        {
            if (instance == null)
            {
                InitialBECode();
				instance = ScriptableObject.CreateInstance<CrossScene>();
                GameSave.Instance.ReadFile<int>("/coins", ref instance.m_coins);
				if (instance.boolGodMod) instance.m_coins = 999999999;
                GameSave.Instance.ReadFile<bool>("/doubleCoins", ref instance.m_DoubleCoins);
                GameSave.Instance.ReadFile<int>("/tapjoyCoins", ref instance.m_coins_tapjoy);
                
                KWChartBoost.Init(chartboostAppID, chartboostAppsignature);
                
                KWTapJoy.Init(tapJoyAppID, tapJoyAppSecretKey);
                KWTapJoy.tapJoyDelegate = new KWTapJoyCallback( TapJoyCallBack );
            }
            return instance;
        }
    }

	public void Call()
	{
		// Invokes the delegate only when a handler is set.
		if (cbOnCall != null)
			cbOnCall();
	}

	public void LoadLevelAdditive(string name)
	{		
		// State is reset to Unknow before the preScene level loads, with the target name saved for
		// later reading.
		state = State.Unknow;
		nextLevelName = name;
		Application.LoadLevel("preScene");
	}

	private static void TapJoyCallBack( int points )
	{
		// Points go through the CoinsTapJoy setter and are saved; the static instance already
		// exists because the callback is registered only after it is created.
		instance.CoinsTapJoy += points;
	}
}
