using UnityEngine;

/// <summary>
/// A short message on screen: SetText shows it for showTime seconds, and a warning also plays the
/// warning sound.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class WarrningUI : MonoBehaviour
{
	public static WarrningUI Instance{get;private set;}
	
	public float showTime = 2;
	
	TextMesh text;
	float hideTime;
	
	void Awake()
	{
		Instance = this;
		text = GetComponent<TextMesh>();
		renderer.enabled = false;
	}
	
	public void SetText(string content, bool warn)
	{
		text.text = content;
		renderer.enabled = true;
		hideTime = Time.time + showTime;
		
		if(warn)
			AudioSource.PlayClipAtPoint(CommonPrefabs.Instance.warrningSound, transform.position);
	}
	
	void Update()
	{
		if(renderer.enabled && Time.time >= hideTime)
			renderer.enabled = false;
	}
}
