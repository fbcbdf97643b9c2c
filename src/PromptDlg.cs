/*
 * Single-button modal dialog. Show sets the text and enables the dialog, which pauses time and
 * shows the back mask. OK disables it, which resumes time and hides it, then calls cbOnOK. The
 * title argument is not used.
 */
using UnityEngine;

/// <summary>
/// prompt dialog.
/// </summary>
[AddComponentMenu("UI/QuestionDlg")]
public class PromptDlg : MonoBehaviour 
{
	public Button3D okBtn;
	public TextMesh content;
	
	public CBOnButtn cbOnOK;
	public CBOnButtn cbOnCancel;

	public static PromptDlg Instance {get; private set;}
	
	void Awake()
	{
		Instance = this;
		
		// Disabling first runs OnDisable, so time resumes and the mask hides before cbOnOK runs.
		// cbOnOK is called without a null check, so it must be assigned before OK can be pressed.
		okBtn.onClick = delegate(Button3D noparam) {
			enabled = false;
			
			cbOnOK ();
		};
	}
	
	public PromptDlg Show(string title, string content) 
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
