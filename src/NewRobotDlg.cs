/*
 * Modal singleton for starting a new robot from one of two templates or an empty body, passing the
 * path to RobotSelectUI.NewRobot. Every button disables the component, and OnDisable then
 * deactivates the object and hides BackMask; Show reverses this, and OnEnable shows BackMask.
 */
using UnityEngine;

[AddComponentMenu("UI/NewRobotDlg")]
public class NewRobotDlg : MonoBehaviour {

	public static NewRobotDlg Instance { get; private set; }
	
	public Button3D template1;
	public Button3D template2;
	public Button3D emptyBtn;
	public Button3D cancelBtn;
	
	public NewRobotDlg()
	{
	}
	
	void Awake () {
		
		Instance = this;
		
		// Disabled in Awake so the dialog starts closed until Show.
		enabled = false;
		
		template1.onClick = (Button3D noparam)=>{
			enabled = false;
			NewRobot("tutorial/basic_5DC6299FE5866F716E79328147FA6E73");
		};
		
		template2.onClick = (Button3D noparam)=>{
			enabled = false;
			NewRobot("tutorial/hammer2_27F471EBC77027D0CD3EB664A1FEC853");
		};
				
		emptyBtn.onClick = (Button3D noparam)=>{
			enabled = false;
			NewRobot("tutorial/empty");
		};
		
		
	
		cancelBtn.onClick = (Button3D noparam)=>{
			enabled = false;
		};
	}
	
	void NewRobot(string path)
	{
		RobotSelectUI.Instance.NewRobot(path);
	}	
	
	public void Show ()
	{
		renderer.enabled = true;
		collider.enabled = true;
		
		enabled = true;
		
		gameObject.SetActiveRecursively(true);
	}
	
	void OnEnable ()
	{
		BackMask.Instance.Show(true);
	}
	
	void OnDisable ()
	{
		gameObject.SetActiveRecursively(false);
		BackMask.Instance.Show(false);
	}
	
}
