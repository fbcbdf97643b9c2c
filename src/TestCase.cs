using UnityEngine;

/// <summary>
/// The test panel that Space toggles (CommonPrefabs): while shown it lists CrossScene's test
/// switches, and the keys 1, 2 and 3 flip god mode, the player's and the AI's move force.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TestCase : MonoBehaviour
{
	public static TestCase Instance{get;private set;}
	
	TextMesh text;
	
	void Awake()
	{
		Instance = this;
		text = GetComponent<TextMesh>();
		gameObject.SetActiveRecursively(false);
	}
	
	void Update()
	{
		CrossScene cs = CrossScene.Instance;
		if(Input.GetKeyDown(KeyCode.Alpha1))
			cs.boolGodMod = !cs.boolGodMod;
		if(Input.GetKeyDown(KeyCode.Alpha2))
			cs.boolEnableMoveForce = !cs.boolEnableMoveForce;
		if(Input.GetKeyDown(KeyCode.Alpha3))
			cs.boolAIEnableMoveForce = !cs.boolAIEnableMoveForce;
		
		text.text = "1 God mode: " + cs.boolGodMod + "\n2 Move force: " + cs.boolEnableMoveForce + "\n3 AI move force: " + cs.boolAIEnableMoveForce;
	}
}
