/*
 * Pause dialog singleton: enabling the component stops TimeManager and shows BackMask, and
 * disabling it resumes time, deactivates the object and hides BackMask. Each button disables the
 * dialog first. Lab then loads "ManEditor", retry loads "Game 1", and help writes "/Game_needHelp"
 * before loading "Game 1".
 */
using UnityEngine;

[AddComponentMenu("UI/PauseDlg")]
public class PauseDlg : MonoBehaviour {

	public static PauseDlg Instance { get; private set; }
	
	public Button3D labBtn;
	public Button3D helpBtn;
	public Button3D cancelBtn;
	public Button3D retryBtn;
	
	public bool boolHideLabBtn = false;
	
	public PauseDlg()
	{
	}
	
	void Awake () {
		
		Instance = this;
		
		labBtn.onClick = (Button3D noparam)=>{
			enabled = false;
			
			if(!HelpManager.Instance.enabled)
				KWFlurry.LogEvent("Go Lab");
			
			CrossScene.Instance.LoadLevelAdditive("ManEditor");
		};
		
		retryBtn.onClick = (Button3D noparam)=>{
			enabled = false;
			
			CrossScene.Instance.LoadLevelAdditive("Game 1");
		};
		
		helpBtn.onClick = (Button3D noparam)=>{
			enabled = false;
			
			GameSave.Instance.WriteFile<bool>("/Game_needHelp", true);
			CrossScene.Instance.LoadLevelAdditive("Game 1");
		};
	
		cancelBtn.onClick = (Button3D noparam)=>{
			enabled = false;
		};
	}
	
	public void Show ()
	{
		renderer.enabled = true;
		collider.enabled = true;
		
		enabled = true;
		
		gameObject.SetActiveRecursively(true);
		
		// boolHideLabBtn lets a scene hide the lab button each time the dialog opens.
		if(boolHideLabBtn)
			labBtn.Show(false);
	}
	
	void OnEnable ()
	{
		TimeManager.Instance.Stop(true);
			
		BackMask.Instance.Show(true);
	}
	
	void OnDisable ()
	{
		TimeManager.Instance.Stop(false);
		gameObject.SetActiveRecursively(false);
		
		// OnDisable also runs when the object is destroyed, so BackMask.Instance is checked first.
		if(BackMask.Instance)
			BackMask.Instance.Show(false);
	}
}
