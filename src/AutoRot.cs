/// <summary>
/// Turns the object around its local up axis by speed on every render call, even in edit mode.
/// </summary>
[UnityEngine.ExecuteInEditMode]
public class AutoRot : UnityEngine.MonoBehaviour
{
	public float speed = 1f;

	void OnRenderObject ()
	{
		transform.RotateAroundLocal (UnityEngine.Vector3.up, speed);
	}
}
