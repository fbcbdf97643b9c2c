/*
 * Routes touches on this object to the editor camera. A click clears any focused AttachObj,
 * refocuses on /Body/Leg if one was focused, and zooms fully out. Drags go to Anchor, and pinch
 * scaling goes to EditorCamera.Scale.
 */
using UnityEngine;

/// <summary>
/// 编辑器中旋转相机的交互
/// </summary>
public class DragRotCamera : MonoBehaviour {

	void Start () {
        TouchObj t = GetComponent<TouchObj>();
        t.OnClick += OnClick;
        t.OnDrag += OnDrag;
        t.OnScale += OnScale;
	}

    private void OnClick(int index)
    {
        AttachObj a = AttachObj.focusObj;
        AttachObj.focusObj = null;
        if (a)
        {
            EditorCamera.Instance.focus = GameObject.Find("/Body/Leg").transform;
        }
        EditorCamera.Instance.GoFar();
    }

    void OnDrag(int index, Vector2 deltaPosition)
    {
        Anchor.Instance.OnDrag(deltaPosition);
    }

    void OnScale(int index, float rate, TouchObj other)
    {
        EditorCamera.Instance.Scale(rate);
    }
}
