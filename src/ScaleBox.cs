/*
 * Serves as a drag handle that scales the selected AttachObj. Awake adds its own TouchObj and
 * wires press, drag and release to it. A press records the hit point and makes the box opaque with
 * a lit shader, and a release makes it half transparent again. A drag projects the screen delta
 * into local space and changes the target's scale by its dot product with the hit point. Show sets
 * the target or hides the box.
 */
using UnityEngine;
 
public class ScaleBox : MonoBehaviour {
	
	AttachObj obj;  
	Vector3 wpos;   
	
	void Awake()
	{  
		TouchObj touchObj = gameObject.AddComponent(typeof(TouchObj)) as TouchObj;
		touchObj.OnPress += OnPress;
		touchObj.OnDrag += OnDrag;
		touchObj.OnRelease += OnRelease;
	}
	 
	public void Show(GameObject obj)
	{  
		if(!obj)
		{  
			// Hiding keeps the previous target in obj.
			gameObject.active = false;
			return;
		}
		else
			gameObject.active = true;
		this.obj = obj.GetComponent<AttachObj>();
	}
	
	void OnPress(int index)
	{
		// Every following OnDrag measures against this point.
		wpos = InputManager.raycastHits[index].point; 
		Color color = renderer.material.color;
		color.a = 1; 
		renderer.material.color = color;
		renderer.material.shader = Shader.Find("Lightmapped/Diffuse"); 
	} 
	void OnDrag(int index ,Vector2 deltaPosition)
	{ 		
		Matrix4x4 mat = transform.worldToLocalMatrix;   
		Vector3 delta = mat.MultiplyVector(
			CommonPrefabs.Instance.cameraMain.cameraToWorldMatrix.MultiplyVector(
				new Vector3(deltaPosition.x,deltaPosition.y, 0)));//转为世界坐标
		
		Vector3 localHit = transform.worldToLocalMatrix.MultiplyPoint(wpos); //交点
		// Dragging away from the centre grows the part and dragging towards it shrinks it.
		// Example: delta (2,0,0) and hit (0.5,0,0) give a dot of 1, so growth is 0.01.
		float growth = Vector3.Dot(delta,localHit) * 0.01f;
		if(growth == 0) return;
		
		// Scale is clamped to the range 1 to 2, and each step multiplies it. For example, 1.5 with
		// growth 0.1 gives 1.65.
		obj.scale = Mathf.Min(2, Mathf.Max(1, obj.scale * (1 + growth))); //2扩大两倍
	}
	void OnRelease(int index)
	{
		Color color = renderer.material.color;
		color.a = 0.5f; 
		renderer.material.color = color; 
		renderer.material.shader = Shader.Find("Mobile/Transparent/Vertex Color");
	}
}
