/*
 * Drives the lab scene's tutorials on top of HelpManager. Start waits one fixed update and reads
 * saved flags. A pending robot-change guide runs in place of anything else; otherwise the player
 * is asked whether to run the editor tutorial. EditorHelp chains the Test, Structure, Anim and
 * Paint help states: each state's onFinishAllPage configures and shows the next state, and the
 * last one clears the saved flag and reloads the level. Page hooks attach the shared delegate
 * fields to scene TouchObj events and detach them when the page ends, so the next button comes
 * back only after the player drags, clicks or places a hammer.
 */
using UnityEngine;
using System.Collections;

public class LabHelper : MonoBehaviour {
	/// <summary>
	/// Set in Awake. The delegate fields below reach the component through it because C# field
	/// initializers cannot refer to this.
	/// </summary>
	public static LabHelper Instance{get;private set;}
	/// <summary>
	/// Handlers are kept in fields so that += and -= on TouchObj events use the same delegate
	/// instance, which removal needs. This one lifts input filtering to None when the belt hammer
	/// is pressed.
	/// </summary>
	TouchObj.TouchDelegate onEnableAllRaycast = delegate(int noparam){
		InputManager.SetFilterLevel(InputManager.FilterLevel.None, true);
	};
	/// <summary>
	/// On release, FilterRaycast runs as a coroutine on the singleton to restore filtering and
	/// check where the hammer ended up.
	/// </summary>
	TouchObj.TouchDelegate onFilterRaycast = delegate(int noparam){
		Instance.StartCoroutine(Instance.FilterRaycast());
	};
	/// <summary>
	/// Pages flagged boolHideNextButton depend on handlers like this one: any drag on a watched
	/// object shows the next button again.
	/// </summary>
	TouchObj.TouchDragDelegate onDragBall = delegate(int noparam, Vector2 noparam2){
		HelpManager.Instance.nextButton.Show(true);
	};
	TouchObj.TouchDelegate onClickButton = delegate(int noparam){
		HelpManager.Instance.nextButton.Show(true);
	};
	void Awake(){
		Instance = this;
	}
	/// <summary>
	/// Runs after the belt hammer is released. After one fixed update it restores the Focus filter,
	/// then looks for a hammer on the body, checking the shoulder first and then the leg.
	/// </summary>
	IEnumerator FilterRaycast () {
		yield return new WaitForFixedUpdate();
		InputManager.SetFilterLevel(InputManager.FilterLevel.Focus, true);
		GameObject hammer = null;
		if(GameObject.Find("/Body/Shoulder/hammer")){
			hammer = GameObject.Find("/Body/Shoulder/hammer");
		}
		else{
			hammer = GameObject.Find("/Body/Leg/hammer");
		}
		// With a hammer on the body, the belt hammer's press and release handlers are removed, its
		// layer returns to Default and the tutorial advances. Otherwise the belt hammer is set to
		// the Focus3D layer.
		if(hammer){
			GameObject hammerSelect = GameObject.Find("/Camera Container/Belt/Pivot/hammer");
			hammerSelect.GetComponent<TouchObj>().OnPress -= onEnableAllRaycast;
			hammerSelect.GetComponent<TouchObj>().OnRelease -= onFilterRaycast;
			GameObject.Find("/Camera Container/Belt/Pivot/hammer").layer = LayerMask.NameToLayer("Default");
			HelpManager.Instance.OnNext_Touch(0);
		}
		else{
			GameObject.Find("/Camera Container/Belt/Pivot/hammer").layer = LayerMask.NameToLayer("Focus3D");
		}
	}
	// Use this for initialization
	IEnumerator Start () {	
		yield return new WaitForFixedUpdate();
		// When the robot-change flag reads true, that guide replaces the tutorial question
		// entirely.
		bool needChangRobotHelp = false;
		GameSave.Instance.ReadFile("/ChangeRobot_needHelp", ref needChangRobotHelp);
		if(needChangRobotHelp){
			ChangeRobotHelp();	
		}
		else{
			// Starts true. Declining the dialog writes false, so later visits skip the question.
			bool needEditorHelp = true;
			GameSave.Instance.ReadFile("/needEditorHelp", ref needEditorHelp);
			if(needEditorHelp){
				QuestionDlg.Instance.Show("Help", "Do you need lab tutorial?\nYou can enter tutorial any time.").cbOnOK = EditorHelp;
				QuestionDlg.Instance.cbOnCancel = delegate(){
					GameSave.Instance.WriteFile("/needEditorHelp", false);
				};
			}
		}
	}

	/// <summary>
	/// Each stage's closure reassigns the captured state variable before it configures the next
	/// stage. Hooks that read state later therefore see whichever stage is current when they run.
	/// </summary>
	void EditorHelp () {
		RobotSelectUI.Instance.SetIndex0();
		//HelpTestHead tutorial
		HelpManager.State state = HelpManager.Instance.GetState("Test");
		HelpManager.Instance.Show("Test", false);
		state.onFinishAllPage = delegate(){
			//belt
			state = HelpManager.Instance.GetState("Structure");
			state.GetPage("Belt").boolHideNextButton = true;
			state.GetPage("Belt").onPageLoad = delegate(){
				GameObject.Find("/Camera Container/Belt/Side").GetComponent<TouchObj>().OnDrag += onDragBall;
				InforUI.Instance.enabled = false;
			};
			state.GetPage("Belt").onFinishPage = delegate(){
				GameObject.Find("/Camera Container/Belt/Side").GetComponent<TouchObj>().OnDrag -= onDragBall;
				InforUI.Instance.enabled = true;
			};
			//Types
			GameObject hammer = null;
			// When Types ends, the belt hammer gets at least one item and becomes the focus of the
			// Add page. It is then wired so that pressing it unfilters input and releasing it runs
			// FilterRaycast.
			state.GetPage("Types").onFinishPage = delegate(){
				hammer = GameObject.Find("/Camera Container/Belt/Pivot/hammer");
				if(hammer.GetComponent<SelectItem>().totalNum == 0){
					hammer.GetComponent<SelectItem>().AddNum();
				}
				state.GetPage("Add").infors[0].obj = hammer.transform;
				state.GetPage("Add").focusTouches[0] = hammer.GetComponent<TouchObj>();
				hammer.GetComponent<TouchObj>().OnPress += onEnableAllRaycast;
				hammer.GetComponent<TouchObj>().OnRelease += onFilterRaycast;
			};
			//Add
			state.GetPage("Add").boolHideNextButton = true;
			HelpManager.Instance.Show("Structure", false);
			state.onFinishAllPage = delegate(){
				//TimeBar
				
				state = HelpManager.Instance.GetState("Anim");
				// The hammer placed during Add may be on the shoulder or the leg. Its collider
				// moves to Focus3D so that TimeBar.1 can focus it.
				if(GameObject.Find("/Body/Shoulder/hammer")){
					hammer = GameObject.Find("/Body/Shoulder/hammer");
				}
				else{
					hammer = GameObject.Find("/Body/Leg/hammer");
				}
				hammer.transform.Find("meshcollider").gameObject.layer = LayerMask.NameToLayer("Focus3D");
				state.GetPage("TimeBar.1").infors[0].obj = hammer.transform;
				state.GetPage("TimeBar.1").focusTouches[0] = hammer.transform.Find("meshcollider").GetComponent<TouchObj>();
				state.GetPage("TimeBar.3").boolHideNextButton = true;
				// TimeBar.3 and TimeBar.6 wait for a drag on any of the three rotation axes. Each
				// page removes its handlers when it finishes, so drags on later pages don't show
				// the button.
				state.GetPage("TimeBar.3").onPageLoad = delegate(){
					RotateBall.Instance.xAxis.GetComponent<TouchObj>().OnDrag += onDragBall;
					RotateBall.Instance.yAxis.GetComponent<TouchObj>().OnDrag += onDragBall;
					RotateBall.Instance.zAxis.GetComponent<TouchObj>().OnDrag += onDragBall;
				};
				state.GetPage("TimeBar.3").onFinishPage = delegate(){
					RotateBall.Instance.xAxis.GetComponent<TouchObj>().OnDrag -= onDragBall;
					RotateBall.Instance.yAxis.GetComponent<TouchObj>().OnDrag -= onDragBall;
					RotateBall.Instance.zAxis.GetComponent<TouchObj>().OnDrag -= onDragBall;
					// TimeBar.4 is pointed at the leg only once TimeBar.3 has ended, and the leg
					// collider is put on Focus3D as the hammer's was.
					state.GetPage("TimeBar.4").infors[0].obj = GameObject.Find("/Body/Leg").transform;
					GameObject.Find("/Body/Leg/meshcollider").layer = LayerMask.NameToLayer("Focus3D");
					state.GetPage("TimeBar.4").focusTouches[0] = GameObject.Find("/Body/Leg/meshcollider").GetComponent<TouchObj>();
				};
				state.GetPage("TimeBar.6").boolHideNextButton = true;
				state.GetPage("TimeBar.6").onPageLoad = delegate(){
					RotateBall.Instance.xAxis.GetComponent<TouchObj>().OnDrag += onDragBall;
					RotateBall.Instance.yAxis.GetComponent<TouchObj>().OnDrag += onDragBall;
					RotateBall.Instance.zAxis.GetComponent<TouchObj>().OnDrag += onDragBall;
				};
				state.GetPage("TimeBar.6").onFinishPage = delegate(){
					RotateBall.Instance.xAxis.GetComponent<TouchObj>().OnDrag -= onDragBall;
					RotateBall.Instance.yAxis.GetComponent<TouchObj>().OnDrag -= onDragBall;
					RotateBall.Instance.zAxis.GetComponent<TouchObj>().OnDrag -= onDragBall;
				};
				state.GetPage("TimeBar.7").boolHideNextButton = true;
				// This click handler is attached when the Anim stage is set up, not when the page
				// loads, and it is removed when TimeBar.7 finishes.
				state.GetPage("TimeBar.7").focusTouches[0].OnClick += onClickButton;
				state.GetPage("TimeBar.7").onFinishPage = delegate(){
					state.GetPage("TimeBar.7").focusTouches[0].OnClick -= onClickButton;
				};
				HelpManager.Instance.Show("Anim", false);
				state.onFinishAllPage = delegate(){
					//Texture
					hammer.transform.Find("meshcollider").gameObject.layer = LayerMask.NameToLayer("BodyObj");
					state = HelpManager.Instance.GetState("Paint");
					HelpManager.Instance.Show("Paint", false);
					state.onFinishAllPage = delegate(){
						// Clears the saved flag, disables the help and dialog components and
						// reloads the current level.
						GameSave.Instance.WriteFile("/needEditorHelp", false);
						HelpManager.Instance.enabled = false;
						QuestionDlg.Instance.enabled = false;
						Application.LoadLevel(Application.loadedLevel);
					};
				};
			};
		};
	}
	/// <summary>
	/// Finishing every page clears the saved flag, so the next Start takes the tutorial-question
	/// path.
	/// </summary>
	void ChangeRobotHelp(){
		HelpManager.State state = HelpManager.Instance.GetState("ChangeRobot");
		HelpManager.Instance.Show("ChangeRobot", false);
		RobotSelectUI.Instance.SetIndex0();
		state.onFinishAllPage = delegate(){
			GameSave.Instance.WriteFile("/ChangeRobot_needHelp", false);
		};
	}
	/// <summary>
	/// Same pattern as ChangeRobotHelp, for the SelectRobot help and its own saved flag.
	/// </summary>
	void SelectRobotHelp(){
		HelpManager.State state = HelpManager.Instance.GetState("SelectRobot");
		HelpManager.Instance.Show("SelectRobot", false);
		state.onFinishAllPage = delegate(){
			GameSave.Instance.WriteFile("/SelectRobot_needHelp", false);
		};
	}
}
