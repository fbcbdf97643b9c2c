using UnityEngine;
using System.Collections;

// A damage number that rises from the hit, facing the camera, then goes back to its pool.
public class HitText : MonoBehaviour, PoolObj
{
	float startTime;
	float lifeTime = 1f;
	float riseSpeed = 1f;

	void Awake()
	{
		// Kept alive across scene loads because it lives in a pool.
		DontDestroyOnLoad(gameObject);
	}

	public void OnPull()
	{
		gameObject.active = true;
	}

	public void Initial(Vector3 pos, string s, Color color)
	{
		TextMesh mesh = GetComponent<TextMesh>();
		mesh.text = s;
		mesh.color = color;
		transform.position = pos;
		startTime = Time.time;
	}

	void Update()
	{
		transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		transform.rotation = CommonPrefabs.Instance.cameraMain.transform.rotation;
		if (Time.time - startTime > lifeTime)
			gameObject.active = false;
	}

	void OnDisable()
	{
		PoolManager<HitText>.Instance.Push(this);
	}
}
