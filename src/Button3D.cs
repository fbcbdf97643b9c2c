using UnityEngine;

/// <summary>
/// A 3D button on a TouchObj: a click plays the button sound and calls onClick with this button,
/// so one handler can serve many buttons and read their obj.
/// </summary>
[RequireComponent(typeof(TouchObj))]
public class Button3D : MonoBehaviour
{
	public delegate void ClickDelegate(Button3D b);
	public ClickDelegate onClick;
	
	public object obj;
	
	float m_size = 1;
	/// <summary>
	/// Scale relative to the button's own scale in the scene: 0.7 shows it at 70%, 1 restores it.
	/// </summary>
	public float size
	{
		get{ return m_size;}
		set
		{
			transform.localScale *= value / m_size;
			m_size = value;
		}
	}
	
	void Awake()
	{
		GetComponent<TouchObj>().OnClick += OnClick;
	}
	
	void OnClick(int index)
	{
		AudioSource.PlayClipAtPoint(CommonPrefabs.Instance.buttonSound, transform.position);
		if(onClick != null)
			onClick(this);
	}
	
	/// <summary>
	/// Shows or hides the button with its children; a hidden button takes no touches.
	/// </summary>
	public void Show(bool b)
	{
		gameObject.SetActiveRecursively(b);
	}
}
