/*
 * End-of-level results dialog. Show closes the pause dialog, enables and activates this dialog,
 * stores the title and the outcome, then calls Refresh. Refresh copies kill, combo and bonus
 * figures from Account into counting numbers and shows next on a win or retry on a loss. Both
 * buttons call cbOnOK, which must be set before they are used, and then disable the component;
 * OnDisable deactivates the hierarchy and hides the BackMask that OnEnable showed.
 */
using UnityEngine;

public class ScoreDlg : MonoBehaviour 
{
	public static ScoreDlg Instance{get;private set;}
	
	public delegate void CBOnButton();
	public CBOnButton cbOnOK;
	
	public Button3D nextButton;
	public Button3D retryButton;
	
	public Button3D labButton;
	public Button3D doubleButton;
	
	public TextMesh title;

	public AutoIncNum killText;
	public AutoIncNum comboText;
    public AutoIncNum totalText;

    public AutoIncNum killBonus;
	public AutoIncNum comboBonus;
	public AutoIncNum totalBonus;
	
	public AutoIncNum winText;

    public AutoIncNum doubleText;

    public bool boolHideLabBtn = false;
	
	void Awake()
	{
		Instance = this;
		
		// The dialog starts disabled and stays hidden until Show.
		enabled = false;
		
		nextButton.onClick = retryButton.onClick = (noparam)=>{
			cbOnOK();
			enabled = false;
		};
		
		labButton.onClick = (noparam)=>{
				CrossScene.Instance.LoadLevelAdditive("ManEditor");
		};

		doubleButton.onClick = (noparam) => {
            CoinDlg.Instance.OnClickDoubleCoin(null);
		};
	}
	
	void OnEnable() 
	{
		BackMask.Instance.Show(true);
	}
	
	void OnDisable() 
	{
		gameObject.SetActiveRecursively(false);
		
		if(BackMask.Instance)
		{
			BackMask.Instance.Show(false);
		}
	}
	
	bool boolWin;
	
	public ScoreDlg Show(string title, bool boolWin)
	{
		if(PauseDlg.Instance.enabled)
		{
			PauseDlg.Instance.enabled = false;
		}

		// The renderer and collider are switched on along with the component.
		renderer.enabled = collider.enabled = enabled = true;
		gameObject.SetActiveRecursively(true);

        if (boolHideLabBtn)
        {
            labButton.Show(false);
        }
		
		this.boolWin = boolWin;
		this.title.text = title;	
		Refresh();
		return this;
	}

	public void Refresh()
	{
		killText.number = Account.Instance.enemyKilled;
		killBonus.number = Account.Instance.KillBonus;

		comboText.number = Account.Instance.maxCombos;
		comboBonus.number = Account.Instance.ComboBonus;

		if(boolWin)
		{
			nextButton.Show(true);
			retryButton.Show(false);
			
			winText.number = Account.Instance.WinBonusRate;
			
			totalBonus.number = Account.Instance.TotalWinBonus;
		}
		else
		{
			retryButton.Show(true);
			nextButton.Show(false);
			
			// A loss hides the win-rate counter and totals with the loss bonus instead.
			winText.gameObject.active = false;
			
			totalBonus.number = Account.Instance.TotalLooseBonus;
		}

		// Exactly one of the double-coins button and the doubled label is shown, depending on
		// DoubleCoins.
		doubleButton.gameObject.SetActiveRecursively(!CrossScene.Instance.DoubleCoins);
		doubleText.gameObject.SetActiveRecursively(CrossScene.Instance.DoubleCoins);
	}

	void FixedUpdate()
	{
	}
}
