using UnityEngine;

/// <summary>
/// A button drawn as a GUITexture: every frame its TouchObj is registered with InputManager for the
/// touches over the texture, so that TouchObj receives their press, drag and click.
/// </summary>
[RequireComponent(typeof(TouchObj))]
public class SimpleButton : MonoBehaviour
{
	public GUITexture gui { get; private set; }
	TouchObj touch;
	
	void Awake()
	{
		gui = guiTexture;
		touch = GetComponent<TouchObj>();
	}
	
	void Update()
	{
		InputManager.TestUITexture(gui, touch);
	}
}
