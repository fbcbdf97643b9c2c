using UnityEngine;

public class TouchObj : MonoBehaviour {
  public delegate void TouchDelegate (int index);
  public TouchDelegate OnClick;
  public TouchDelegate OnPress;
  public TouchDelegate OnRelease;
  public TouchDelegate OnUp;

  public delegate void TouchDragDelegate(int index, Vector2 deltaPosition);
  public TouchDragDelegate OnDrag;

  public delegate void TouchScaleDelegate(int index, float rate, TouchObj other);
  public TouchScaleDelegate OnScale;

  public bool boolRecvMulti = false;

  public void OnMouseDown() {
    #if UNITY_EDITOR || UNITY_WEBPLAYER
    InputManager.Instance.OnMouseDownEx(this);
    #endif
  }
}
