/*
 * Drives the lab editor through four modes, Structure, Anim, Paint and Test, cycled in that order
 * by stateBtn. OnClickStateButton advances nextState, and SetState copies it into state and
 * reconfigures camera limits, panels, wall animations and robot physics, setting boolAnimating to
 * lock the button. Awake registers the singleton and marks CrossScene as ManEditor, which
 * MainPanel reads when closing. The class also persists the weight limit through GameSave and
 * replaces the /Body robot when loading.
 */
using UnityEngine;
using System.Collections;

public class MainUI : MonoBehaviour {

	public static MainUI Instance { get; private set;}
	
	/// <summary>
	/// Every assignment refreshes the weight panels and writes the value to "/maxweight"; Start
	/// reads the file straight into m_MaxWeight, so loading does not write it back.
	/// </summary>
	public float MaxPoints{
		set{
			m_MaxWeight = value;
			RefreshWeight();
			
			GameSave.Instance.WriteFile<float>("/maxweight", value);
		}
		get{
			return m_MaxWeight;
		}
	}
	
	float m_MaxWeight = 200;
	
	bool m_boolAnimating;
	public bool boolAnimating{
		get{return m_boolAnimating;}
		set{
			m_boolAnimating = value;
			stateBtn.collider.enabled = !value;
		}
	}
	
	
	public enum State{
		Structure,
		Anim,
		Paint,
		Test,
		/// <summary>
		/// Count marker used as the modulus when cycling, not a mode of its own; the cycle follows
		/// declaration order.
		/// </summary>
		_Num,
	};
	public State state = State.Structure;
	State nextState;
	
	public Button3D stateBtn;
	public Button3D buyBtn;
	
	public Button3D recycleBtn;
	
	public Button3D helpBtn;
	
	void  Awake ()
	{
		Instance = this;
		
		CrossScene.Instance.state = CrossScene.State.ManEditor;
	}

	// Use this for initialization
	void  Start ()
	{
		// Starting in Test means the first click wraps to Structure: (3 + 1) % 4 = 0.
		nextState = state = State.Test;
		
		InputManager.SetFilterLevel(InputManager.FilterLevel.None);
		
		
		stateBtn.onClick += OnClickStateButton;
		
		buyBtn.onClick = (Button3D noparam)=>{
			KWFlurry.LogEvent("TouchBuy");
			
			CoinDlg.Instance.Show(true);
		};
		
		helpBtn.onClick = (Button3D noparam)=>{
			
			KWFlurry.LogEvent("TouchHelp");
			
			// OK writes both help flags and then reloads the current level, which is what discards
			// unsaved edits.
			QuestionDlg.Instance.Show("Start lab tutorial", "It will restart tutorial and\nall unsaved changes will be lost!").cbOnOK = ()=>{
				
				GameSave.Instance.WriteFile<bool>("/usedEditorHelp", true);
				GameSave.Instance.WriteFile<bool>("/needEditorHelp", true);
				
				
				Application.LoadLevel(Application.loadedLevel);
			};
		};
				
		bool used = false;
		GameSave.Instance.ReadFile<bool>("/usedEditorHelp", ref used);
		// used stays false when nothing is saved, so the help button's Back animation runs until
		// the tutorial has been started once.
		helpBtn.transform.Find("Back").animation.enabled = !used;
		
		recycleBtn.onClick += delegate(Button3D noparam) {
				
			if(AttachObj.focusObj)
				AttachObj.focusObj.OnDelete(true);
		};
		
		TimeAnimUI.Instance.Show(false);
		AnimSetUI.Instance.Show(false);
		InforUI.Instance.gameObject.active = false;
		
		GameObject.Find("/UICamera/Coins/text").GetComponent<TextMesh>().text =  CrossScene.Instance.coins.ToString();
		
		GameSave.Instance.ReadFile<float>("/maxweight", ref m_MaxWeight);
		
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			KWFlurry.StartSession("YOUR_FLURRY_ANDROID_API_KEY");
			break;
		case RuntimePlatform.IPhonePlayer:
			KWFlurry.StartSession("YOUR_FLURRY_IOS_API_KEY");
			break;
		}
		
		KWFlurry.LogTimedEvent("InLab");
	}
	
	void  OnDestroy ()
	{	
		KWFlurry.EndTimedEvent("InLab");
	}
	
	public void  OnClickPointButton ( SimpleButton b  )
	{	
		// Cost is multiplied by pointExp for every point above 190 and truncated to int: at 190 it
		// is always 10, and with pointExp 1.1 at the default 200 it is 1.1^10 * 10, about 25.9, so
		// 25.
		int coins = (int)(Mathf.Pow(CommonPrefabs.Instance.pointExp, MaxPoints-190) * 10);
		
		// The cost is fixed when the dialog opens; the limit rises by 10 only if Purchase reports
		// success.
		QuestionDlg.Instance.Show("Upgrade Weight Limit", "Upgrade 10 weight limit with "+coins+" Coins?").cbOnOK = ()=>{
			if(CrossScene.Instance.Purchase(coins))
				MaxPoints += 10;
		};
	}	
	
	public void  OnClickStateButton ( Button3D b  )
	{
		if(boolAnimating)
			return;
		
		// Wraps with the modulus: Structure 0 to Anim 1 to Paint 2 to Test 3, then (3 + 1) % 4 = 0
		// gives Structure again.
		nextState = (State)(((int)nextState+1)%((int)State._Num));
		
		if(nextState == State.Test)
		{
			// Entering Test asks about saving: OK saves through RobotSelectUI, Cancel reloads the
			// body from its own filename to drop edits, and both then apply the state.
			QuestionDlg.Instance.Show(string.Empty, "Save Changes?").cbOnOK = ()=>{
				RobotSelectUI.Instance.Save();
				SetState();
			};
			
			QuestionDlg.Instance.cbOnCancel = ()=>{
				LoadRobot(GameObject.Find("/Body").GetComponent<BodyState>().filename);
				SetState();
			};
		}
		else
		{
			SetState();
		}
	}	
	
	/// <summary>
	/// Applies nextState to the scene: camera limits, panels, wall animation and robot physics for
	/// that state. Each branch sets boolAnimating so the button stays locked until the transition
	/// ends.
	/// </summary>
	public void  SetState (  )
	{
		state = nextState;
		
		// m stays null when no /Body exists; the Test branch checks for that before using it.
		RobotMove m = null;
		if(GameObject.Find("/Body"))
			m = GameObject.Find("/Body").GetComponent<RobotMove>();
		
		if(nextState == State.Structure)
		{
			// Structure reactivates stateBtn, which Test deactivates, and limits the camera to
			// pitch -10 to 0 and yaw 70 to 110.
			stateBtn.gameObject.SetActiveRecursively(true);
			stateBtn.animation.Play("StateToAnim");
			
			GameObject.Find("/Anchor").GetComponent<Anchor>().Reset();
			
			EditorCamera.Instance.minRot = -10;
			EditorCamera.Instance.maxRot = 0;
			EditorCamera.Instance.minYaw = 70;
			EditorCamera.Instance.maxYaw = 110;
			
			RobotSelectUI.Instance.Show(false);
			
			
			PartsSelect.Instance.Show(true);
			
			InforUI.Instance.gameObject.active = true;	
			
			Belt.Instance.Show(true);
			Belt.Instance.OnDrag(0, Vector2.right * 10);
			
			GameObject.Find("/Scene/Walls").animation.Play("ToScruct");
			
			GameObject.Find("/Scene/Walls").GetComponent<WallEvent>().OpenLeafs();
			
			GameObject.Find("/Body").BroadcastMessage("OnEditStruct");
			
			AttachObj.focusObj = null;
			
			
			boolAnimating = true;
		}
		else
		{
			if(nextState == State.Anim)
			{
				stateBtn.animation.Play("StateToPaint");
				
				// Anim zeroes the robot's yaw and pitch and widens the camera to yaw -360 to 360
				// and pitch -40 to 30.
				m.rotY = 0;
				m.pitch = 0;
				
				EditorCamera.Instance.minRot = -40;
				EditorCamera.Instance.maxRot = 30;
				EditorCamera.Instance.minYaw = -360;
				EditorCamera.Instance.maxYaw = 360;
				
				EditorCamera.Instance.Reset ();
				EditorCamera.Instance.GoFar();
				EditorCamera.Instance.ShowButtons(true);
				
				GameObject.Find("/Anchor").GetComponent<Anchor>().Reset();
				
				m.member.boolInfinit = true;
				
				if (AttachObj.focusObj)
				{
					AttachObj.focusObj = null; 
				}
				
				TimeAnimUI.Instance.Show(true);
				
				AnimSetUI.Instance.Show(true);
				PartsSelect.Instance.Show(false);
				PartsAttribute.Instance.Show(null);
				InforUI.Instance.gameObject.active = false;
				
				RobotAttribute.Instance.animation.Play("PentagonHide");
				
				boolAnimating = true;
				
				Belt.Instance.Show(false);
				
				GameObject.Find("/Scene/Walls").animation.Play("ToAnim");
				
				TimeAnimUI.Instance.animation.Play();
				
				GameObject.Find("/Anchor/Arrow").renderer.enabled = true;
			}
			else if (nextState == State.Paint)
			{
				// Paint narrows the camera again, hides its buttons and the animation panel, shows
				// the color picker and hides the anchor arrow that Anim showed.
				stateBtn.animation.Play("StateToTest");
				
				EditorCamera.Instance.minRot = -30;
				EditorCamera.Instance.maxRot = 0;
				EditorCamera.Instance.minYaw = 70;
				EditorCamera.Instance.maxYaw = 110;
				
				EditorCamera.Instance.Reset ();
				EditorCamera.Instance.ShowButtons(false);
				
				if (AttachObj.focusObj)
				{
					AttachObj.focusObj = null;
				}
				
				boolAnimating = true;
				
				AnimSetUI.Instance.Show(false);
				ColorPick.Instance.Show(true);
				
				GameObject.Find("/Scene/Walls").animation.Play("ToPaint");
				GameObject.Find("/Scene/Walls").GetComponent<WallEvent>().CloseArm();
				
				TimeAnimUI.Instance.animation.Play("AnimPanelDown");
				
				GameObject.Find("/Scene/Walls").GetComponent<WallEvent>().OpenLeafs();
				
				GameObject.Find("/Anchor/Arrow").renderer.enabled = false;
			}
			else if (nextState == State.Test)
			{
				stateBtn.gameObject.SetActiveRecursively(false);
				stateBtn.animation.Play("StateToEdit");
				EditorCamera.Instance.minRot = -30;
				EditorCamera.Instance.maxRot = 0;
				EditorCamera.Instance.minYaw = 70;
				EditorCamera.Instance.maxYaw = 110;
				
				EditorCamera.Instance.Reset ();
				
				if(m)
				{
					// The leg is held kinematic while its motion is attached to the Anchor body,
					// then the robot is refuelled to maxFuel and made to spend fuel;
					// ResetKinematic releases the leg 0.5 seconds later.
					m.legRigid.isKinematic = true;
					m.boolControl = false;
					m.leg.GetComponent<LegRotator>().EnableMotion(GameObject.Find("/Anchor").rigidbody);
					
					m.member.fuel = m.member.maxFuel;
					m.member.boolInfinit = false;
				}
				
				StartCoroutine(ResetKinematic());
				
				GetComponent<EditorCamera>().enabled = true;
				
				RobotAttribute.Instance.gameObject.active = true;
				RobotAttribute.Instance.animation.Play("PentagonShow");
				
				ColorPick.Instance.Show(false);
				
				boolAnimating = true;
				
				RobotSelectUI.Instance.Show(true);
	
				GameObject.Find("/Scene/Walls").animation.Play("ToSelect");
			}
		}
	}	

	/// <summary>
	/// Re-finds the leg by path after the delay, so it acts on whatever body is current and does
	/// nothing if none exists.
	/// </summary>
	public IEnumerator ResetKinematic (){
		yield return new WaitForSeconds(0.5f);
		
		if(GameObject.Find("/Body/Leg"))
			GameObject.Find("/Body/Leg").rigidbody.isKinematic = false;
	}
	
	
	public void  RefreshWeight (  )
	{	
		PartsAttribute.Instance.Refresh();
		
		// RobotAttribute is refreshed only in Test, the mode in which SetState shows its panel.
		if(state == State.Test)
			RobotAttribute.Instance.Refresh();
	}
	
	
	public string SaveRobot (){
		
		return GameObject.Find("/Body").GetComponent<BodyState>().Save();
	}
	
	/// <summary>
	/// Replaces /Body with a fresh body prefab at the Anchor. An empty filename builds a default
	/// robot with a shoulder binding, walk on W, super on X and one numbered attack per attackAnims
	/// slot; any other filename initialises the body from that file on Team.Blue. Either way the
	/// body gets boolInfinit and the camera focuses its leg.
	/// </summary>
	public void LoadRobot (string filename, bool boolRandomColor = false){

		// The rotation is captured before Anchor.Reset and restored at the end, so loading keeps
		// the anchor's orientation.
		Quaternion anchorRot = GameObject.Find("/Anchor").transform.rotation;
		
		GameObject.Find("/Anchor").GetComponent<Anchor>().Reset();
		// A new dictionary, so part counts from the previous body do not carry over.
		PartsSelect.Instance.partsNumDict = new System.Collections.Generic.Dictionary<string, int>();
		
		
		GameObject toBeDestroy = GameObject.Find("/Body");
		
		if(toBeDestroy)
		{
			// Destroy is deferred to the end of the frame, so renaming first keeps
			// GameObject.Find("/Body") from returning the old body in the meantime.
			toBeDestroy.name = "tobeDelete";
			Destroy(toBeDestroy);
		}
		
		GameObject go = (GameObject)Instantiate(RobotObjSelectUI.Instance.bodyPrefab, GameObject.Find("/Anchor").transform.position, Quaternion.identity);
		Transform leg = go.transform.Find("Leg");
		
		leg.GetComponent<LegRotator>().EnableMotion(GameObject.Find("/Anchor").rigidbody);
		
		// Naming it Body makes it the target of every GameObject.Find("/Body") lookup here.
		go.name = go.tag = "Body";
		
		BodyState bodyState =  go.GetComponent<BodyState>();
		if(boolRandomColor)
			bodyState.RandomizeColors();
		
		
		AttachObj legObj = leg.GetComponent<AttachObj>();
		
		if(filename.Length > 0)
		{
			bodyState.Initial(filename, Team.Blue);
			bodyState.GetComponent<BodyMove>().boolControl = true;
		}
		else
		{
			Transform shoulder = go.transform.Find("Shoulder");
			legObj.ChangeBindPos(shoulder.GetComponent<AttachObj>(), shoulder.position);
			
			go.GetComponent<RobotMove>().SetShoulder( go.transform.Find("Shoulder"));
			
			
			AnimSet keyAnimSet = go.GetComponent<AnimSet>();
			keyAnimSet.walkAnim = keyAnimSet.AddAnim("walk");
			keyAnimSet.walkAnim.keyCode = KeyCode.W;
			keyAnimSet.walkAnim.boolAttack = false;
			
			keyAnimSet.superAttack = keyAnimSet.AddAnim("super");
			keyAnimSet.superAttack.keyCode = KeyCode.X;
			keyAnimSet.superAttack.boolSuper = true;
			
			for(int n=0;n < keyAnimSet.attackAnims.Length; n++)
			{
				keyAnimSet.attackAnims[n] = keyAnimSet.AddAnim(n.ToString());
			}
			
			keyAnimSet.ResetKeyAnims();
			
			bodyState.GetComponent<RobotMember>().CalculateAll();
		}
		
		
		bodyState.GetComponent<RobotMember>().boolInfinit = true;
		
		EditorCamera.Instance.focus = leg;
		

		GameObject.Find("/Anchor").transform.rotation = anchorRot;
	}
}
