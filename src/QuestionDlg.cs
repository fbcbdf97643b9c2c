/*
 * Two-button confirmation dialog. Show sets the text and enables it, which pauses time and shows
 * the back mask. Either button disables it, then calls cbOnOK or, if set, cbOnCancel. Callers
 * assign cbOnOK on the instance Show returns, as RobotSelectUI does.
 */
using UnityEngine;

/// <summary>
/// question dialog.
/// </summary>
[AddComponentMenu("UI/QuestionDlg")]
public class QuestionDlg : MonoBehaviour 
{
	public Button3D okBtn;
	public Button3D cancelBtn;
	public TextMesh content;
	
	public CBOnButtn cbOnOK;
	public CBOnButtn cbOnCancel;

	public static QuestionDlg Instance {get; private set;}
	
	void Awake()
	{
		Instance = this;
		
		// cbOnOK is called with no null check, so it must be set before OK is pressed. Cancel
		// tolerates a null callback.
		okBtn.onClick = delegate(Button3D noparam) {
			enabled = false;
			
			cbOnOK ();
		};
		
		cancelBtn.onClick = delegate(Button3D noparam) {
			enabled = false;
			
			if(cbOnCancel != null) cbOnCancel();
		};
	}
	
	public QuestionDlg Show(string title, string content) 
	{	
		renderer.enabled = true;
		collider.enabled = true;
		enabled = true;
		gameObject.SetActiveRecursively(true);
		
		this.content.text = content;
		return this;
	}

	void OnEnable() {
		TimeManager.Instance.Stop (true);
		BackMask.Instance.Show(true);
	}
	
	void OnDisable () {
		TimeManager.Instance.Stop (false);
		gameObject.SetActiveRecursively(false);
		BackMask.Instance.Show(false);
	}
	
	public delegate void CBOnButtn();
}
