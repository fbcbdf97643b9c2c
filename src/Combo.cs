using UnityEngine;
using System.Collections;

// Flashes short texts (kills, combos) on its TextMesh and counts the player's hit combos.
public class Combo : MonoBehaviour
{
	public static Combo Instance { get; private set; }

	TextMesh text;
	int combos;
	float lastAddTime = -100;
	float echoTime;
	float comboTime = 2f;
	float showTime = 1.5f;

	void Awake()
	{
		Instance = this;
		text = GetComponent<TextMesh>();
		text.text = string.Empty;
	}

	public void Echo(string s)
	{
		text.text = s;
		echoTime = Time.time;
	}

	// Hits less than comboTime apart keep the combo going; the best run is what Account pays for.
	public void Add()
	{
		combos = Time.time - lastAddTime < comboTime ? combos + 1 : 1;
		lastAddTime = Time.time;
		if (combos > Account.Instance.maxCombos)
			Account.Instance.maxCombos = combos;
		if (combos > 1)
			Echo(combos + " Combo");
	}

	void Update()
	{
		if (text.text.Length > 0 && Time.time - echoTime > showTime)
			text.text = string.Empty;
	}
}
