using UnityEngine;

/// <summary>
/// The Paint state's picker: three buttons choose which body colour to paint (main, second, glow)
/// and the palette gives the colour under the finger. Hue runs along the palette's local x;
/// along y it goes from black through the full colour to white.
/// </summary>
public class ColorPick : MonoBehaviour
{
	public static ColorPick Instance{get;private set;}
	
	public Button3D mainBtn;
	public Button3D subBtn;
	public Button3D emmitBtn;
	public TouchObj palette;
	
	Button3D focusBtn;
	
	void Awake()
	{
		Instance = this;
		
		mainBtn.onClick = subBtn.onClick = emmitBtn.onClick = OnClickColorButton;
		palette.OnPress += Pick;
		palette.OnDrag += (index, deltaPosition)=>{
			Pick(index);
		};
		Show(false);
	}
	
	/// <summary>
	/// Showing always starts on the main colour.
	/// </summary>
	public void Show(bool b)
	{
		enabled = b;
		gameObject.SetActiveRecursively(b);
		if(b)
			OnClickColorButton(mainBtn);
	}
	
	void OnClickColorButton(Button3D b)
	{
		focusBtn = b;
		mainBtn.size = b == mainBtn ? 1 : 0.7f;
		subBtn.size = b == subBtn ? 1 : 0.7f;
		emmitBtn.size = b == emmitBtn ? 1 : 0.7f;
	}
	
	/// <summary>
	/// Takes the colour at the palette point under touch index; a drag that left the palette picks
	/// nothing.
	/// </summary>
	void Pick(int index)
	{
		RaycastHit hit = InputManager.raycastHits[index];
		if(!InputManager.boolHits[index] || hit.collider != palette.collider)
			return;
		
		// The palette's collider spans -0.5..0.5 in its local x and y.
		Vector3 p = palette.transform.InverseTransformPoint(hit.point);
		float u = Mathf.Clamp01(p.x + 0.5f);
		float v = Mathf.Clamp01(p.y + 0.5f);
		float h = u * 6;
		Color hue = new Color(Mathf.Clamp01(Mathf.Abs(h - 3) - 1), Mathf.Clamp01(2 - Mathf.Abs(h - 2)), Mathf.Clamp01(2 - Mathf.Abs(h - 4)));
		Color color = v < 0.5f ? Color.Lerp(Color.black, hue, v * 2) : Color.Lerp(hue, Color.white, v * 2 - 1);
		
		SetColor(color);
	}
	
	/// <summary>
	/// Puts the colour into the body's chosen slot and repaints every part with the body colours.
	/// </summary>
	void SetColor(Color color)
	{
		GameObject body = GameObject.Find("/Body");
		BodyState state = body.GetComponent<BodyState>();
		if(focusBtn == mainBtn)
			state.mainColor = color;
		else if(focusBtn == subBtn)
			state.subColor = color;
		else
			state.emmitColor = color;
		
		foreach(AttachObj a in body.GetComponentsInChildren<AttachObj>())
			a.ResetColor();
	}
}
