/*
 * Timeline editor for one focused TimeAnim: a bar between two anchors maps 0..maxTimeLen seconds,
 * with one DragButton per frame in frame order. Clicking the bar adds a frame, dragging moves one
 * between its neighbours, and releasing off the bar deletes it. Clicking a button poses the robot
 * to that frame. FixedUpdate highlights the playing frame or blinks the focused one, and holding
 * the play button replays the anim.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeAnimUI : MonoBehaviour
{
	public static TimeAnimUI Instance {
		get;
		private set;
	}
	
	public TimeAnim focusAnim;
	public DragButton focusFrame;
	public GameObject framePrefab; 
	public TouchObj playBtn;
	Transform bar;
	Transform leftAnchor;
	Transform rightAnchor;
	
	List<DragButton> frameUIs = new List<DragButton> ();
	float barWidth;

    public float blinkRate = 0.5f;
    public Material normalFrameMat;
    public Material highLightFrameMat;
	void Awake ()
	{
		Instance = this;
        playBtn.OnClick = OnClickPlay;
        playBtn.OnPress =  OnPressPlay;
        playBtn.OnRelease = OnReleasePlay;


		bar = transform.Find ("Bar");
		bar.GetComponent<TouchObj> ().OnClick += OnClickTimeBar;
		leftAnchor = transform.Find ("LeftAnchor");
		rightAnchor = transform.Find ("RightAnchor");
		barWidth = leftAnchor.localPosition.x - rightAnchor.localPosition.x;

        // At 1920x1080 the factor is about 1.78 / 1.67, roughly 1.07.
        float screenAspect = (float)Screen.width / Screen.height;
        float standardAspect = 1000 / 600f;
        float rate = screenAspect / standardAspect; //特一下比例调整更友好
        transform.localScale *= rate;
        
         
	}

    bool playBtnDown;
    void OnPressPlay(int index)
    {
        playBtnDown = true;
        playBtn.animation.Play("AnimPlayButtonDown");
    }
    void OnReleasePlay(int index)
    {
        playBtnDown = false;
        playBtn.animation.Play("AnimPlayButtonUp");
    }

    void OnClickPlay(int index)
    {
        if (focusAnim == null)
            return;
        focusAnim.Play();
        SetFocusFrame(null);

        // Fuel is refilled after starting, so the next preview of a super anim is not refused for
        // fuel.
        RobotMember m = GameObject.Find("/Body").GetComponent<RobotMember>();
        m.fuel = m.maxFuel;
        AttachObj.focusObj = null;
        EditorCamera.Instance.focus = GameObject.Find("/Body/Leg").transform;
    }
	
	public void Show (bool b)
	{
		
		gameObject.active = b;
		bar.gameObject.active = b;
		playBtn.gameObject.active = b;
		
		if (!b)
			ShowAnim (null);
	}
	
	void OnFinishAnim ()
	{
		Show (true);
	}

    public Texture2D delTex;
	public void ShowAnim (TimeAnim anim)
	{
		focusAnim = anim;
		
		foreach (DragButton button in frameUIs) {
			
			Destroy (button.gameObject);
		}
		
		frameUIs.Clear ();
		if (anim != null) {
            // Poses the robot at the first frame, then rebuilds the buttons and focuses the first
            // one.
            anim.frames[0].ResetAllJointToRecord();
			foreach (AnimFrame frame in anim.frames) {
				AddFrame (frame);
			}
			SetFocusFrame (frameUIs [0]);
		}
	}
	// add a new frame at the clicked point in the time bar
	void OnClickTimeBar (int index)
	{
		if (focusAnim == null)
			return;
		
		// Measures from half the bar width in bar-local x: with barWidth 10, a hit at local x 0
		// gives x 5, so the time is 5 / 10 * 2 = 1 second. Times above maxTimeLen are clamped.
		float x = barWidth / 2f 
			- bar.worldToLocalMatrix.MultiplyPoint3x4 (InputManager.raycastHits [0].point ).x;
		
		float time = x / barWidth * TimeAnim.maxTimeLen;
		time = Mathf.Min (TimeAnim.maxTimeLen, time);
		
		bool tooClose = false;
		// A click within minDeltaTime of any existing frame is ignored, keeping frames at least
		// 0.1 s apart by default.
		for (int i = 0; i<focusAnim.frames.Count; i++) {
            if (Mathf.Abs(focusAnim.frames[i].time - time) < minDeltaTime)
				tooClose = true;
		}
		
		if (!tooClose) {
			AddFrame (time);
		}
	}
	void AddFrame (float time)
	{
		SetFocusFrame (AddFrame (focusAnim.AddFrame (time)));
	}
	
	DragButton AddFrame (AnimFrame frame)
	{
        DragButton button = ((GameObject)Instantiate(framePrefab)).GetComponent<DragButton>();
		
		button.obj = frame;
		button.transform.parent = this.transform;
        button.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        button.transform.localPosition = Vector3.Lerp(leftAnchor.localPosition, rightAnchor.localPosition, frame.time / TimeAnim.maxTimeLen);
		button.transform.localScale = Vector3.one;
		frameUIs.Insert (focusAnim.frames.IndexOf (frame), button);
		
		button.onReleaseButton = OnReleaseFrame;
        button.onClickButton += OnClickFrame;
		button.onDragButton = OnDragFrame;
		return button;
	}
	void OnClickFrame (DragButton button)
	{
        AnimFrame frame = (AnimFrame)button.obj;
        frame.ResetAllJointToRecord();
		if (focusFrame != button)
			SetFocusFrame (button);
	}
	void OnDragFrame (DragButton button, Vector2 deltaPosition)
	{
		// The first frame cannot be moved or deleted, which also keeps frames[i - 1] below valid.
		if (( AnimFrame)button.obj == focusAnim.frames[0]) return;
		AnimFrame frame = (AnimFrame)button.obj;
		
		if (InsideBar ()) {
			
			float x = barWidth / 2f - bar.worldToLocalMatrix.MultiplyPoint3x4 (InputManager.raycastHits [0].point).x;
			
			frame.time = x / barWidth * TimeAnim.maxTimeLen;
			frame.time = Mathf.Min (TimeAnim.maxTimeLen, frame.time);
			 
			
			AnimFrame prevFrame = null;
			AnimFrame nextFrame = null;
			
			for (int i = 0; i < focusAnim.frames.Count; i++) {
				
				if (focusAnim.frames [i] == frame) {
					
					prevFrame = focusAnim.frames [i - 1];
					nextFrame = focusAnim.frames [Mathf.Min(focusAnim.frames.Count - 1,i + 1)];
					break;
				}
			}
            // Clamping between neighbours keeps the list sorted without reordering: with the
            // previous frame at 0.4 and the next at 0.8, dragging to 0.95 yields 0.7. The last
            // frame is limited only by maxTimeLen.
            frame.time = Mathf.Max(prevFrame.time + minDeltaTime, frame.time);
            if (frame != focusAnim.frames[focusAnim.frames.Count - 1])
                frame.time = Mathf.Min(nextFrame.time - minDeltaTime, frame.time);
			
			button.transform.localPosition = Vector3.Lerp (leftAnchor.localPosition, rightAnchor.localPosition, frame.time / TimeAnim.maxTimeLen);
		}else {
            // Off the bar the button is parked at world origin; releasing it there deletes the
            // frame.
            button.transform.position = Vector3.zero;
        }
	}

	bool InsideBar ()
	{
        // Casts a fresh ray and checks every hit, so the bar counts even if another collider is in
        // front.
        Ray ray = CommonPrefabs.Instance.cameraMain.ScreenPointToRay(InputManager.absPosition);
        RaycastHit[] raycastHits = Physics.RaycastAll(ray);

        bool boolBar = false;

        foreach (RaycastHit hit in raycastHits)
        {
            boolBar = boolBar || hit.collider == bar.collider;
        }

		return boolBar;

	}
	void OnReleaseFrame (DragButton button)
	{
		if ((AnimFrame)button.obj == focusAnim.frames[0]) return;
			 
		if (!InsideBar ()) {
			focusAnim.Delframe ((AnimFrame)button.obj);
			Destroy (button.gameObject);
			frameUIs.Remove (button);
		}
	}

    void SetFocusFrame(DragButton button)
    {
        if(focusFrame)
            focusFrame.renderer.material = normalFrameMat;

        focusFrame = button;

        if(button)
        focusFrame.renderer.material = highLightFrameMat;
    }

    public float minDeltaTime = 0.1f;
	void FixedUpdate ()
	{
		if (focusAnim != null) {
            if (focusAnim.boolPlaying)
            {
                // Button indices match frame indices because AddFrame inserts each button at its
                // frame's index.
                if (focusAnim.currentIndex - 1 >= 0)
                    frameUIs[focusAnim.currentIndex - 1].renderer.material = normalFrameMat;
                // Past the last frame, the final button becomes the focus.
                if (focusAnim.currentIndex < focusAnim.frames.Count)
                {
                    frameUIs[focusAnim.currentIndex].renderer.material = highLightFrameMat;
                }
                else
                {
                    SetFocusFrame(frameUIs[focusAnim.frames.Count - 1]);
                }
            }
            else if (focusFrame)
            {
                // Blinks with period blinkRate; the first half of each period shows the normal
                // material.
                focusFrame.renderer.material =
                    Time.time % blinkRate < blinkRate / 2 ? normalFrameMat : highLightFrameMat;

            }
			
			// Play is refused while this anim still plays, so holding the button restarts it each
			// time it stops.
			if (playBtnDown) {
				focusAnim.Play ();
			}
		}
	}
	
	void OnRecordKey (KeyCode keycode)
	{
		// AnimSet's key lookup must be rebuilt before the new binding takes effect.
		focusAnim.keyCode = keycode;
		focusAnim.animSet.ResetKeyAnims ();
	}
	
}
