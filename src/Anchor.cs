/*
 * Turns this object by screen drags, keeping the accumulated yaw and tilt angles in a Vector2 and
 * rebuilding the world rotation from them on each drag, and passes every drag on to the editor
 * camera. Start publishes the static Instance, and in Test state the object spins slowly each
 * physics step.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
	Transform trans;
	Vector2 rotation;
	float dragSpeed = 15000;
	public static Anchor Instance {get; private set;}

	void Start()
	{
		Instance = this;
		trans = transform;
		InputManager.OnScale += OnScale;
	}

	void OnDestroy()
	{
		InputManager.OnScale -= OnScale;
	}

	public void Reset()
	{		
		trans.localRotation = Quaternion.identity;
		rotation = Vector2.zero;
	}

	public void OnDrag(Vector2 deltaPosition)
	{
		if (AttachObj.focusObj) return;

		if (MainUI.Instance.state != MainUI.State.Anim)
		{
			// A drag across the full screen width moves the angle by 15000 * 0.04 = 600 degrees;
			// past ±90 degrees of yaw the vertical term is negated.
			if (rotation.x < 90 && rotation.x > -90)
				rotation += (new Vector2(-deltaPosition.x, deltaPosition.y)) * dragSpeed * 0.04f / Screen.width;
			else
				rotation += (new Vector2(-deltaPosition.x, -deltaPosition.y)) * dragSpeed * 0.04f / Screen.width;
			
			// One step of wrapping keeps yaw within -180 to 180 for ordinary drags.
			if (rotation.x < -180) rotation.x += 360;
			else if (rotation.x > 180) rotation.x -= 360;

			trans.rotation = Quaternion.AngleAxis(rotation.x, Vector3.up) * Quaternion.AngleAxis(rotation.y, Vector3.forward) ;
		}
		EditorCamera.Instance.Rotate(dragSpeed * deltaPosition.x / Screen.width, dragSpeed * deltaPosition.y / Screen.width);
	}

	void FixedUpdate()
	{
		if (MainUI.Instance.state == MainUI.State.Test)
		{
			trans.RotateAroundLocal(Vector3.up, Time.fixedDeltaTime);
		}
	}

	void OnScale(float rate, TouchObj first, TouchObj second)
	{
		return;
	}
}
