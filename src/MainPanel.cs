/*
 * Wires the touch handlers of a menu panel that can sit over either the lab editor or a level. The
 * upper board toggles a slide animation forward and backward. The back board closes the credits
 * board, or, if that is hidden, closes the whole panel and wakes the systems of whichever scene is
 * beneath. The link and credit buttons brighten while held. Update polls CrossScene for pending
 * CoinsTapJoy, credits them, and shows TapJoyDlg with the panel hidden until OK is pressed.
 */
using UnityEngine;

public class MainPanel : MonoBehaviour {
	public  TouchObj backBoard;
	public  TouchObj rateButton;
	public  TouchObj facebookBtn;
	public  TouchObj twitterBtn;
	public  TouchObj creditBtn;
	
	public  TouchObj upperBoard;
	
	public  GameObject creditBoard;
	public  GameObject tapText;
	public  GameObject title;
	public  GameObject bar;
	public  GameObject copyRight;
	
	bool  boolUpperBoardOn = false;
	
	// Use this for initialization
	void  Start () 
	{
		InputManager.SetFilterLevel(InputManager.FilterLevel.Popup);
		
		upperBoard.OnPress += (int noparam)=>{
			
			if(boolUpperBoardOn)
			{
				// Reversing the clip needs its time moved to the end first; at speed -1 from time
				// 0 there would be nothing left to play.
				upperBoard.animation["StartUpperBarDown"].time = upperBoard.animation["StartUpperBarDown"].length;
				upperBoard.animation["StartUpperBarDown"].speed = -1;
				upperBoard.animation.Play("StartUpperBarDown");
			}
			else
			{
				upperBoard.animation["StartUpperBarDown"].speed = 1;
				upperBoard.animation.Play("StartUpperBarDown");
			}
			
			// Flipped after each press, so presses alternate between the forward and the reversed
			// clip.
			boolUpperBoardOn = !boolUpperBoardOn;
		};
		
		
		
		backBoard.OnClick += (int noparam)=>{
			if(creditBoard.active)
			{
				creditBoard.SetActiveRecursively(false);
				tapText.active = title.active = true;
			}
			else
			{
				gameObject.SetActiveRecursively(false);
				
				// CrossScene state is ManEditor once MainUI has woken, so this picks which scene's
				// components get re-enabled.
				if(CrossScene.Instance.state == CrossScene.State.ManEditor)
				{
					LabHelper.Instance.enabled = true;
					MainUI.Instance.enabled = true;
					RobotAttribute.Instance.enabled = true;
					PartsAttribute.Instance.enabled = true;
					
					RobotSelectUI.Instance.enabled = true;
				}
				else
				{
					LevelManager.Instance.enabled = true;
					SmoothCamera.Instance.enabled = true;
				}
			}
		};
		
		
		rateButton.OnClick += (int noparam)=>{
			Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID");
		
		};			
		
		facebookBtn.OnClick += (int noparm)=>{
			Application.OpenURL("http://www.facebook.com/?sk=welcome#!/examplegame");
		};
		
		twitterBtn.OnClick += (int noparm)=>{
			Application.OpenURL("https://twitter.com/#!/examplegame");
		};
		
		creditBtn.OnClick += (int noparam) =>{
			creditBoard.SetActiveRecursively(true);
			tapText.active = title.active = false;
		};	
		
		// Press and release pairs give hold feedback: ActiveButton sets _Reflect to 1.2 while held
		// and back to 1 on release.
		rateButton.OnPress += (int noparam)=>{
			
			ActiveButton(rateButton.renderer, true);
		};			
		facebookBtn.OnPress += (int noparam)=>{
			
			ActiveButton(facebookBtn.renderer, true);
		};
		twitterBtn.OnPress += (int noparam)=>{
			
			ActiveButton(twitterBtn.renderer, true);
		};
		creditBtn.OnPress += (int noparam)=>{
			
			ActiveButton(creditBtn.renderer, true);
		};			
		
		rateButton.OnRelease += (int noparam)=>{
			
			ActiveButton(rateButton.renderer, false);
		};			
		facebookBtn.OnRelease += (int noparam)=>{
			
			ActiveButton(facebookBtn.renderer, false);
		};
		twitterBtn.OnRelease += (int noparam)=>{
			
			ActiveButton(twitterBtn.renderer, false);
		};
		creditBtn.OnRelease += (int noparam)=>{
			
			ActiveButton(creditBtn.renderer, false);
		};	
		
		
		KWChartBoost.ShowInterstitial(null);
	}
	
	void  ActiveButton ( Renderer button ,   bool  b  )
	{
		button.material.SetFloat("_Reflect", b ? 1.2f : 1);
	}
	
	public void  SetMainPanel ( bool  flag  )
	{	
		backBoard.gameObject.active = flag;
		title.active = flag;
		tapText.active = flag;
		copyRight.active = flag;
	}


	void Update()
	{	
		if(CrossScene.Instance.CoinsTapJoy > 0 && !TapJoyDlg.Instance.showOrHide)
		{
			CrossScene.Instance.coins += CrossScene.Instance.CoinsTapJoy;
			
			SetMainPanel(false);
			TapJoyDlg.Instance.Show("got " + CrossScene.Instance.CoinsTapJoy +" free coins").cbOnOK = ()=>{
				
				SetMainPanel(true);
				TapJoyDlg.Instance.SetTapJoyDlg(false);
			};
			
			// Zeroed only after the message string is built, so the dialog shows the granted
			// amount and the grant happens once; for example, 50 pending and 100 coins gives 150
			// coins and "got 50 free coins".
			CrossScene.Instance.CoinsTapJoy = 0;
		}
	}
}
