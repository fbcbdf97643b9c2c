using UnityEngine;
using System.Collections;

/// <summary>
/// The walking stick. absOffset is the drag on the touch area since the press, in pixels; offset is
/// absOffset over the stick's reach (a tenth of the screen height), at most length 1. Without a
/// drag the W/A/S/D keys push it fully.
/// </summary>
[RequireComponent(typeof(TouchObj))]
public class Joystick : MonoBehaviour
{
	public Vector2 offset { get; private set; }
	public Vector2 absOffset { get; private set; }

	bool boolPress;

	void Start()
	{
		TouchObj tc = GetComponent<TouchObj>();
		tc.OnPress += OnPress;
		tc.OnDrag += OnDrag;
		tc.OnRelease += OnRelease;
	}

	void OnPress(int index)
	{
		boolPress = true;
		SetOffset(Vector2.zero);
	}

	void OnDrag(int index, Vector2 deltaPosition)
	{
		SetOffset(absOffset + deltaPosition);
	}

	void OnRelease(int index)
	{
		boolPress = false;
		SetOffset(Vector2.zero);
	}

	void Update()
	{
		if (boolPress)
			return;
		Vector2 keys = new Vector2((Input.GetKey(KeyCode.D) ? 1 : 0) - (Input.GetKey(KeyCode.A) ? 1 : 0),
		                           (Input.GetKey(KeyCode.W) ? 1 : 0) - (Input.GetKey(KeyCode.S) ? 1 : 0));
		SetOffset(keys * Reach);
	}

	float Reach
	{
		get { return Screen.height * 0.1f; }
	}

	void SetOffset(Vector2 abs)
	{
		absOffset = abs;
		offset = abs.magnitude > Reach ? abs.normalized : abs / Reach;
	}
}
