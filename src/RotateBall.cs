/*
 * Serves as a rotation gizmo placed over the selected AttachObj. Show binds it to an object, sizes
 * it from the object's largest mesh extent and switches the three axis handles and the scale box
 * on or off. Update then keeps it on the object's mesh centre and matched to its rotation every
 * frame. A press on a handle stores the world hit point in wpos, and each later drag on that
 * handle calls Rotate with the handle's axis. In Anim state Rotate turns the joint's target
 * rotation and rewrites the focused keyframe. In Structure state it turns the part itself and
 * keeps the part within 90 degrees of its attach direction.
 */
using UnityEngine;

//操控 AttachObj 用
public class RotateBall : MonoBehaviour
{	
	public Button3D jointBtn,removeJointBtn;
	public TouchObj xAxis,yAxis,zAxis; 
	public ScaleBox scaleBox;
	
	float speed = 300;
	float outerRange = 0.8f; 
	
	Vector3 wpos;  //按下时的世界坐标
	/// <summary>
	/// Assigned in Awake, so it is null until this component has woken.
	/// </summary>
	public static RotateBall Instance{get; private set;} 
	
	bool boolDrag; //是否发生了拖拽
	AttachObj obj;  
	Transform trans;
	Rotator joint;
	void Awake()
	{         
		Instance = this;
		trans = transform; 
		
				
		// All three handles share wpos and boolDrag; only the local axis passed to Rotate differs.
		xAxis.OnDrag += (index, deltaPosition)=>
		{ 
			Rotate(deltaPosition, Vector3.right);
		}; 
		yAxis.OnDrag += (index, deltaPosition)=>
		{
			Rotate(deltaPosition, Vector3.up);
		};
		zAxis.OnDrag += (index, deltaPosition)=>
		{
			Rotate(deltaPosition, Vector3.forward);
		};  
		
		xAxis.OnPress += OnPress;
		yAxis.OnPress += OnPress;
		zAxis.OnPress += OnPress;		
	} 
	
	void OnPress(int index)
	{ 
		// Rotate reads this point on every drag step, so it must be set by a press before the drag
		// starts.
		wpos = InputManager.raycastHits[index].point; 
		boolDrag = false;
	}
	
	
	void Rotate(Vector2 deltaPosition, Vector3 axis)
	{ 
		boolDrag = true;
		//把世界坐标系下的 delta 转为局部坐标系的 delta
		Matrix4x4 mat = transform.worldToLocalMatrix;   
		Vector3 delta = mat.MultiplyVector(
			CommonPrefabs.Instance.cameraMain.cameraToWorldMatrix.MultiplyVector(
				new Vector3(deltaPosition.x,deltaPosition.y, 0)));//转为世界坐标
				
		//用三角形叉乘求面积,得到旋转方向
		Vector3 localHit = transform.worldToLocalMatrix.MultiplyPoint3x4(wpos); //交点
		// The drag and the hit point are both in gizmo space, and their cross product projected on
		// the axis gives a signed amount that grows with drag length and distance from the centre.
		// Example: delta (0,1,0) and hit (1,0,0) give cross (0,0,-1), so dragging on the Z handle
		// yields -1.
		var cross = Vector3.Cross(delta,localHit);
		float signedDrag = Vector3.Dot(cross, axis);   
		
		if(MainUI.Instance.state == MainUI.State.Anim)
		{
			// The joint is made on the first rotation in Anim state, and the Rotator is then read
			// back from the object.
			if(joint==null)
			{
				obj.OnClickJointBtn(null);//添加关节
				joint = obj.GetComponent<Rotator>();			
			}
			// Before the axis reaches the joint target it is turned 90 degrees about Y, so right
			// (1,0,0) becomes (0,0,-1) and forward becomes right.
			axis = Quaternion.AngleAxis(90, Vector3.up) * axis;
			// The rate is screen-width relative: on a 1000 px wide screen, signedDrag of 10 gives
			// 10*300/1000 = 3 degrees.
			joint.rotation = Quaternion.AngleAxis(signedDrag * speed/Screen.width,axis)*joint.rotation;        			
			
			// After the target changes, the focused keyframe is rewritten so the key holds the new
			// pose.
			if( TimeAnimUI.Instance.focusFrame )
			{
				AnimFrame frame = (AnimFrame)TimeAnimUI.Instance.focusFrame.obj;
				if( frame != null )
					frame.RecordCurrentState();
			}
		}
		else if(MainUI.Instance.state == MainUI.State.Structure)
		{
			Transform partTrans = obj.transform;
			Quaternion oriLocalRot = partTrans.localRotation;
			// Right-multiplying turns the part about its own local axis, with the opposite sign to
			// the Anim branch.
			partTrans.localRotation = partTrans.localRotation * Quaternion.AngleAxis(-signedDrag * speed/Screen.width, axis);  
			if(obj.parent)
			{ 
				Vector3 attachForward = obj.attachRotInParent*Vector3.forward;
				Vector3 newForward = partTrans.localRotation * Vector3.forward;
				
				// A move that carries forward past 90 degrees from the attach direction is undone
				// only if the previous pose was within range. A part already outside the range can
				// therefore still be dragged.
				if(Vector3.Angle(attachForward,newForward)>90)
				{
					newForward = oriLocalRot * Vector3.forward;
					if(Vector3.Angle(attachForward,newForward)<=90)
					{
						partTrans.localRotation = oriLocalRot;
						return;
					} 
				}
			}
			
			// After an accepted turn, the child anchors, bindRotInParent and any Rotator are
			// refreshed, because Rotator.ResetRigidBody later rebuilds the pose from
			// bindRotInParent.
			obj.ResetSonJointAnchor();
			if(obj.parent)
				obj.bindRotInParent = Quaternion.Inverse(obj.parent.rotation) * obj.transform.rotation;	
			obj.SendMessage("OnDragPosition", SendMessageOptions.DontRequireReceiver);
			Rotator rotator = obj.GetComponent<Rotator>();
			if(rotator!=null)
				rotator.Reset();
		}
	} 
	  
	void OnClick(int index)
	{  
		// A press that turned into a drag counts as a rotation, not a click.
		if(boolDrag) return;//是旋转
		
		
		AttachObj lastFocus = AttachObj.focusObj;
		AttachObj.focusObj= null;
		EditorCamera.Instance.focus = lastFocus.transform;
	}
	
	void OnScale(int index, float rate, TouchObj other)
	{
		EditorCamera.Instance.Scale(rate); 
	}
	 
	public void ResetScale(GameObject obj)
	{ 
		// The gizmo size is the largest mesh bound times the lossy scale on that same axis, then
		// enlarged by 1.2. Example: bounds (2,1,0.5) with lossy x scale 3 gives 6, so localScale
		// becomes 7.2. This reads the focusObj field, so Show assigns focusObj before calling
		// here.
		Vector3 sz = obj.GetComponent<MeshFilter>().mesh.bounds.size; 
		float gizmoSize = 1;
		if(sz.x>=sz.y && sz.x>=sz.z)
			gizmoSize = sz.x * focusObj.lossyScale.x;
		else if(sz.y>=sz.x && sz.y>=sz.z)
			gizmoSize = sz.y * focusObj.lossyScale.y;
		else
			gizmoSize = sz.z * focusObj.lossyScale.z; 
		
		float bw = xAxis.GetComponent<MeshFilter>().mesh.bounds.size.x;
		sz = sz / bw;
		trans.localScale = Vector3.one * gizmoSize * 1.2f;
	}
	
	Transform focusObj; 
	Vector3 centerOffset; 
	public void Show(GameObject obj, bool canrot, bool canscale)
	{  
		GameObject go = xAxis.gameObject; 
		// The handles follow canrot, but the gizmo itself is still shown for any object.
		go.active = 
		zAxis.gameObject.active = 
		yAxis.gameObject.active = 
			canrot;

		// The old focus's joint ball is disabled here, and the new focus's ball is enabled further
		// down.
		if(focusObj && focusObj.Find("Joint Ball"))
			focusObj.Find("Joint Ball").GetComponent<JointBall>().enabled = false;
				
		if(!obj)
		{
			this.obj = null;
			// Before Awake, trans is unset and the method returns here, leaving the scale box
			// untouched.
			if(!trans) return;
			base.gameObject.SetActiveRecursively(false);
			focusObj = null;
		} 
		else
		{ 
			// In Anim state, picking a Shoulder selects its parent part instead.
			if(MainUI.Instance.state ==MainUI.State.Anim && obj.name == "Shoulder")
			{
				obj = obj.GetComponent<AttachObj>().parent.gameObject; 
			} 
			if(MainUI.Instance.state == MainUI.State.Anim) joint = obj.GetComponent<Rotator>();
			else joint = null;
			this.obj = obj.GetComponent<AttachObj>(); 
			focusObj = obj.transform;    
			ResetScale(obj); 
			 
			centerOffset = obj.GetComponent<MeshFilter>().mesh.bounds.center; 
			// The centre is the object's position plus the mesh bounds centre carried through the
			// object's matrix, so rotation and scale are included.
			trans.position = focusObj.position + focusObj.localToWorldMatrix.MultiplyVector(centerOffset);

			base.gameObject.active = true;  
			if(focusObj.Find("Joint Ball"))
				focusObj.Find("Joint Ball").GetComponent<JointBall>().enabled = true;
		} 	 
		// The scale box gets the possibly retargeted object, or null when canscale is false.
		scaleBox.Show(canscale ? obj : null);
	}
	
	void Update()
	{ 
		if(focusObj)
		{ 
			trans.position = focusObj.position + focusObj.localToWorldMatrix.MultiplyVector(centerOffset);
			trans.rotation = focusObj.rotation;
		}	 
	}
}
