using UnityEngine;

public class ItemShow : MonoBehaviour {

    public TextMesh text;
    public string[] tips;
	// Use this for initialization
	void Start () {
        // The int overload excludes the upper bound, so every index is valid; an empty array
        // throws.
        text.text = "Tips:" + tips[Random.Range(0, tips.Length)];
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Space))
            text.text = "Tips:" + tips[Random.Range(0, tips.Length)];
	}
}
