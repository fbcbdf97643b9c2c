/*
 * Scales a mesh along X or Y by a fraction and, when boolMove is set, shifts it so its bounds
 * corner stays where it was at Start, keeping the bar anchored at one end. The texture scale
 * follows the same fraction. Start must run before Percent is set, because the setter works from
 * the position, corner and scale captured there.
 */
using UnityEngine;

public class ProgressBar3D : MonoBehaviour {
	Vector3 oriPos;
	Vector3 oriCorner;
	Vector3 oriScale;
	/// <summary>
	/// -1 means no value has been applied yet, so the first real assignment is not skipped by the
	/// equality check.
	/// </summary>
	float m_percent = -1;
	public bool boolMove = true;
	public bool boolXAxis = true;

	void Start(){
		oriPos = transform.localPosition;
		oriCorner = transform.parent.InverseTransformPoint(transform.TransformPoint(GetComponent<MeshFilter>().mesh.bounds.max));
		oriScale = transform.localScale;
	}

	public float Percent {
		get{return m_percent;}
		set {
			if(value == m_percent || float.IsNaN (value)) return;
			
			Vector3 scale = oriScale;
			if(boolXAxis) {
				scale.x *= value;
				transform.localScale = scale;
			}
			else {
				scale.y *= value;
				transform.localScale = scale;
			}
			
			if(boolMove) {
				// Position is reset first so the corner measured next reflects only the new scale.
				transform.localPosition = oriPos;
				Vector3 corner = transform.parent.InverseTransformPoint(transform.TransformPoint(GetComponent<MeshFilter>().mesh.bounds.max));
				// For X, the max corner is moved back to its original spot. For Y, the same offset
				// is applied with the opposite sign. Example: on X, if the corner moves 1 unit
				// toward the pivot, the position shifts 1 unit the other way.
				if(boolXAxis) transform.localPosition = oriPos + oriCorner - corner;
				else transform.localPosition = oriPos - oriCorner + corner;
			}
			if(boolXAxis) renderer.material.mainTextureScale = new Vector2(value, 1);
			else renderer.material.mainTextureScale = new Vector2(1, value);
			m_percent = value;
		}
	}
}
