using UnityEngine;

/// <summary>
/// The coin dialog, opened to buy coins or when a purchase is short. It also keeps the coin
/// display (account) up to date whenever the balance changes.
/// </summary>
[AddComponentMenu("UI/CoinDlg")]
public class CoinDlg : MonoBehaviour
{
	public static CoinDlg Instance{get;private set;}
	
	public Button3D doubleCoinBtn;
	public Button3D cancelBtn;
	
	public TextMesh account;
	
	void Awake()
	{
		Instance = this;
		
		doubleCoinBtn.onClick = OnClickDoubleCoin;
		cancelBtn.onClick = (noparam)=>{
			Show(false);
		};
		
		SetAccount();
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Showing raises the back mask; the double coin offer is left out once it is bought.
	/// </summary>
	public void Show(bool b)
	{
		enabled = b;
		gameObject.SetActiveRecursively(b);
		
		if(b)
			doubleCoinBtn.Show(!CrossScene.Instance.DoubleCoins);
		
		// BackMask may already be gone when the dialog closes during a scene change.
		if(BackMask.Instance)
			BackMask.Instance.Show(b);
	}
	
	public void SetAccount()
	{
		account.text = CrossScene.Instance.coins.ToString();
	}
	
	/// <summary>
	/// Buys double coins through the store; only a paid answer turns them on.
	/// </summary>
	public void OnClickDoubleCoin(Button3D b)
	{
		if(!KWBilling.Purchase("doublecoins"))
			return;
		
		CrossScene.Instance.DoubleCoins = true;
		doubleCoinBtn.Show(false);
		
		if(ScoreDlg.Instance && ScoreDlg.Instance.enabled)
			ScoreDlg.Instance.Refresh();
	}
}
