using UnityEngine;
using System.Collections;

// Moves the camera container to follow SetTarget smoothly; Shake jolts it and the jolt dies away.
public class SmoothCamera : MonoBehaviour
{
	public static SmoothCamera Instance { get; private set; }

	Transform cam;
	Vector3 look;
	Vector3 offset;
	Vector3 pos;
	Vector3 shake;
	bool boolHasTarget;
	float followRate = 0.2f;
	float shakeDamp = 0.6f;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		cam = GameObject.Find("/Camera Container").transform;
		pos = cam.position;
	}

	// offset runs from the camera to look, so the camera sits at look - offset, looking along it.
	public void SetTarget(Vector3 look, Vector3 offset)
	{
		this.look = look;
		this.offset = offset;
		boolHasTarget = true;
	}

	public void Shake(Vector3 v)
	{
		shake += v;
	}

	void LateUpdate()
	{
		if (!boolHasTarget)
			return;
		pos = Vector3.Lerp(pos, look - offset, followRate);
		cam.position = pos + shake;
		cam.rotation = Quaternion.LookRotation(offset);
		// The jolt swings back and forth, shrinking each frame.
		shake = -shake * shakeDamp;
	}
}
