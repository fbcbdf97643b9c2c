/*
 * In-match shop offering full health, 20 seconds of infinite power and full fuel, three of each
 * until Reset runs again. Price grows with the wave difficulty, and fuel costs half. A buy happens
 * only when the robot is alive and would gain from it, and only when CrossScene.Purchase succeeds;
 * a button hides when its count runs out. Toggle slides the panel up or down.
 */
using UnityEngine;
using System.Collections;

public class SupplyPanel : MonoBehaviour 
{
	public static SupplyPanel Instance{get;private set;}
	
	public Button3D healthBtn;
	public Button3D powerBtn;
	public Button3D fuelBtn;
	
	public Button3D powerActive;

	int leftHealth;
	int leftPower;
	int leftFuel;

	bool boolSupplyPanelOn;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		healthBtn.onClick += OnClickHealth;
		powerBtn.onClick += OnClickPower;
		fuelBtn.onClick += OnClickFuel;

		Reset();
	}

	int Price
	{
		get{
			// Truncated to an int: coinsExp 1.2 at difficulty 2 gives 300 × 1.44 = 432.
			return (int)(300f*Mathf.Pow(CommonPrefabs.Instance.coinsExp, WaveManager.Instance.difficultLevel));
		}
	}

	public void Reset()
	{
		// Labels show the price at Reset, while each click reads Price again.
		leftFuel = leftPower = leftHealth = 3;

		healthBtn.transform.Find("text").GetComponent<TextMesh>().text = Price.ToString();

		powerBtn.transform.Find("text").GetComponent<TextMesh>().text = Price.ToString();

		fuelBtn.transform.Find("text").GetComponent<TextMesh>().text = (Price/2).ToString();
	}
	
	void OnClickHealth(Button3D b)
	{
		var member = RobotUI.Instance.member;
		
		if(member && !member.boolDie && member.health < member.maxHealth && leftHealth>0)
		{
			if(CrossScene.Instance.Purchase(Price))
            {
                WarrningUI.Instance.SetText("Purchase " + Price + " Coins!", false);

                KWFlurry.LogEvent("Buy health");

				member.health = member.maxHealth;

				// Pre-decrement: the third purchase takes the count to 0 and hides the button.
				if(--leftHealth <= 0)
				{
					healthBtn.Show(false);
				}
			}
		}
	}

	void OnClickPower(Button3D b)
	{
		var member = RobotUI.Instance.member;
		
		// Power is offered only while it is not already infinite.
		if(member && !member.boolDie && !member.boolInfinitePower && leftPower>0)
		{
			if(CrossScene.Instance.Purchase(Price))
            {
                WarrningUI.Instance.SetText("Purchase " + Price + " Coins!", false);

                KWFlurry.LogEvent("Buy Power");
				
				member.SetPowerInfinite(20f);

				powerActive.gameObject.active = true; 
				powerActive.animation.wrapMode = WrapMode.PingPong;

				if(--leftPower <= 0)
				{
					powerBtn.Show(false);
				}
			}
		}
	}

	void OnClickFuel(Button3D b)
	{
		var member = RobotUI.Instance.member;
		
		if(member && !member.boolDie && member.fuel < member.maxFuel && leftFuel>0)
		{
			// Integer halving: a price of 432 makes fuel cost 216.
			if(CrossScene.Instance.Purchase(Price/2))
            {
                WarrningUI.Instance.SetText("Purchase " + (Price / 2) + " Coins!", false);

                KWFlurry.LogEvent("Buy Fuel");
				
				member.fuel = member.maxFuel;

				if(--leftFuel <= 0)
				{
					fuelBtn.Show(false);
				}
			}
		}
	}
	
	void Hide()
	{
		healthBtn.Show(false);
		powerBtn.Show(false);
		fuelBtn.Show(false);
	}
	
	void Show()
	{
		if(leftHealth>0) healthBtn.Show(true);
		if(leftPower>0) powerBtn.Show(true);
		if(leftFuel>0) fuelBtn.Show(true);

		// After 8 seconds the panel slides down if the health button is still active.
		StartCoroutine(IEnumeratorHide(8f));
	}

	IEnumerator IEnumeratorHide(float time)
	{
		yield return new WaitForSeconds(time);

		if(healthBtn.gameObject.active)
		{
			animation.Play("SupplyDown");
			boolSupplyPanelOn = false;
		}
	}
	
	public void Toggle()
	{
		// Clicks during a slide are ignored so that boolSupplyPanelOn matches the panel's
		// position.
		if(animation.isPlaying)
			return;
		
		if(boolSupplyPanelOn)
		{
			animation.Play("SupplyDown");
		}
		else
		{
			animation.Play("SupplyUp");
		}
		boolSupplyPanelOn = !boolSupplyPanelOn;
	}
}
