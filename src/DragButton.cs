/*
 * Forwards TouchObj click, release and drag events to its delegates, passing itself so handlers
 * can read obj. The delegates are invoked without a null check, so each must be set before input
 * arrives.
 */
using UnityEngine;

[RequireComponent(typeof(TouchObj))]
public class DragButton : MonoBehaviour
{
    public delegate void ClickButtonDelegate(DragButton o);
	public delegate void DragButtonDeletegate(DragButton o, Vector2 deltaPosition);

	public object obj;
	public ClickButtonDelegate onClickButton;
    public ClickButtonDelegate onReleaseButton;
	public DragButtonDeletegate onDragButton;

	void Start ()
	{
		TouchObj tc = GetComponent<TouchObj> ();
		tc.OnDrag = OnDragButton;
		tc.OnClick += OnClick;
		tc.OnRelease += OnRelease;
	}
	void OnClick (int index)
	{
		onClickButton (this); 
	}
	void OnRelease (int index)
	{
		onReleaseButton(this);
	}
    void OnDragButton(int index, Vector2 deltaPosition)
    {
        onDragButton(this, deltaPosition);
    }
}
