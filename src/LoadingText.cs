/*
 * Cycles the attached TextMesh through texts, wrapping to the start, each time more than 0.3
 * seconds have passed.
 */
using UnityEngine;

public class LoadingText : MonoBehaviour {
	
	TextMesh mesh;
	
	public string[] texts;
	
	// Use this for initialization
	void Start () {
		mesh = GetComponent<TextMesh>();
	}
	
	float lastTime = 0;
	int index = 0;
	float blinkRate = 0.3f;
	
	void FixedUpdate () {
		if(Time.time - lastTime > blinkRate)
		{
			lastTime = Time.time;
			index = (index+1)%texts.Length;
			mesh.text = texts[index];
		}
	}
}
